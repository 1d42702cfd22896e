/*
 * Enums that choose fixed or random decal placement and an organizational or atlas view.
 */
using UnityEngine;

namespace ProCore.Decals
{
    public enum Placement
    {
        Fixed,
        Random
    }
    public enum DecalView
    {
        Organizational,
        Atlas
    };
}
