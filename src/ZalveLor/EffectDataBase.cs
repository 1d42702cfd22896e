/*
 * Empty ScriptableObject base class for effect data assets; RetroEffectData derives from it.
 */
using UnityEngine;

namespace ZalveLor
{
    public class EffectDataBase : ScriptableObject
    {
    }
}
