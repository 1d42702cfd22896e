namespace ZalveLor
{
    /// <summary>
    /// The fatality weapons a player can carry, which choose the carrying animations.
    /// </summary>
    public enum FatalityWeaponType
    {
        FleshLeg,
        RamHead,
        RatKatana,
        SheepArms
    }
}
