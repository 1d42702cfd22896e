namespace ZalveLor
{
    /// <summary>
    /// Picks the AudioManager prefab a sound plays on; SFX also gets a slightly random pitch.
    /// </summary>
    public enum AudioType
    {
        SFX,
        Music
    }
}
