/*
 * Result of comparing input with facing: Coincide is 0, Differ is 1 and Undefined is 2. Every
 * other name is an alias of Coincide or Differ.
 */
using UnityEngine;

namespace ZalveLor
{
    public enum InputFacingCompareResult
    {
        Coincide,
        Differ,
        Undefined,
        FacingDirectionMatchesInput = Coincide,
        FacingDirectionDoesNotMatchInput = Differ,
        Forward = Coincide,
        Equal = Coincide
    }

}
