/*
 * Empty event-argument type that carries no data beyond the base EventArgs.
 */
using System;

public class LerpingEndedEventArgs : EventArgs
{
}
