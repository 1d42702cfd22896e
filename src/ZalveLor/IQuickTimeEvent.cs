/*
 * Interface for a quick time event that can be removed.
 */
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    public interface IQuickTimeEvent
    {
        void Remove();
    }
}
