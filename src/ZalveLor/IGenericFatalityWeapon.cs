using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// What every fatality weapon does while carried and when let go.
    /// </summary>
    public interface IGenericFatalityWeapon
    {
        void Pickup();

        void Idle();

        void Jog();

        void ThrowForward(Vector3 force);

        void ThrowAway(Vector3 force);
    }
}
