/*
 * Interface for a weapon that is spawned for an owning player and then attacks.
 */
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    public interface ISpecificFatalityWeapon
    {
        void Spawn(PlayerController owner);

        void Attack();
    }
}
