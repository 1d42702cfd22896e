/*
 * Interface for objects that can refresh themselves on request.
 */
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.Utilities
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
