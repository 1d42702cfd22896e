/*
 * Event data for a bullet count change; IsGain reports strict increases.
 */
using System;

public class BulletsCountChangedEventArgs : EventArgs
{
	public int oldBulletCount;
	public int newBulletCount;

	public bool IsGain()
	{
		return this.newBulletCount > this.oldBulletCount;
	}
}
