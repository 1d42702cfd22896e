namespace ZalveLor
{
    /// <summary>
    /// The way the stick must go round a circle input; the circle's points are stored clockwise.
    /// </summary>
    public enum CircleExecutionDirection
    {
        Clockwise,
        Counterclockwise
    }
}
