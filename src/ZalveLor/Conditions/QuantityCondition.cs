/*
 * Enum of comparison operators for checking a quantity against a value.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
    public enum QuantityCondition
    {
        EqualsTo,
        MoreThan,
        MoreEqualsThan,
        LessThan,
        LessEqualsThan
    }

}
