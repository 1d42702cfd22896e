/*
 * Event data for a coin count change; IsGain reports strict increases.
 */
using System;

public class CoinCollectedEventArgs : EventArgs
{
	public int oldCoins;
	public int currentCoins;

	public bool IsGain()
	{
		return this.currentCoins > this.oldCoins;
	}
}
