/*
 * Enum naming the three kinds of combo section: input, pause and hold.
 */
using UnityEngine;

namespace ZalveLor.Combos
{
    public enum ComboSectionType
    {
        Input,
        Pause,
        Hold
    }

}
