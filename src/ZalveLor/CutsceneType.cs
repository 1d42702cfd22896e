namespace ZalveLor
{
    /// <summary>
    /// Playable cutscenes hide the HUD and disable the players; Mixed ones keep the main camera
    /// and raise no cutscene events; Exclusive ones are told apart by IsCurrentCutsceneExclusive.
    /// </summary>
    public enum CutsceneType
    {
        Playable,
        Mixed,
        Exclusive
    }
}
