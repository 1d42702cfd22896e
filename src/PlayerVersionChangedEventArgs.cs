/*
 * Event data holding a player's previous and new versions.
 */
using ZalveLor;
using System;

public class PlayerVersionChangedEventArgs : EventArgs
{
    /// <summary>
    /// Version before the change.
    /// </summary>
    public PlayerVersion oldVersion;

    /// <summary>
    /// Version after the change.
    /// </summary>
    public PlayerVersion newVersion;
}
