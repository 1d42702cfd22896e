/*
 * Event data for a hit, carrying the trigger involved in it.
 */
using System;

public class HitEventArgs: EventArgs
{

	public ZalveLor.Trigger trigger;
}
