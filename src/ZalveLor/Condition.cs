/*
 * Defines the supported languages, plus the comparison, facing and barrel orientation enums used
 * by conditions.
 */
using UnityEngine;

namespace ZalveLor
{
    public enum Language
    {
        English,
        Italian,
        Russian,
        Japanese,
        Spanish,
        Portuguese,
        German,
        French,
        Dutch,
        Polish,
        Swedish,
        Norwegian,
        Icelandic,
        Chinese,
        /// <summary>
        /// ENGLISH is an alias of English. Both have the value 0 and compare equal, so only 14
        /// distinct values exist.
        /// </summary>
        ENGLISH = English
    }
}

namespace ZalveLor.Conditions
{
    public enum EqualityType
    {
        EqualsTo,
        GreaterThan,
        SmallerThan
    }

    public enum FacingEquality
    {
        Same,
        Opposite
    }

    public enum BarrelOrientation
    {
        Horizontal,
        Vertical
    }
    
}
