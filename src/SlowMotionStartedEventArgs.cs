/*
 * Carries the SlowMotionData of a started slow motion to event handlers.
 */
using System;

public class SlowMotionStartedEventArgs : EventArgs
{
    public SlowMotionData data;
}
