/*
 * Enum of message box types. Mid is the only member, so it is also the default.
 */
using UnityEngine;
using TMPro;


namespace ZalveLor
{
    public enum MessageBoxType
    {
        Mid
    }
}
