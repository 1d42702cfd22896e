namespace ZalveLor
{
    /// <summary>
    /// Which of a player's two FSMs an action targets.
    /// </summary>
    public enum FsmType
    {
        Actions,
        Reactions,
        PlayerActions = Actions
    }
}
