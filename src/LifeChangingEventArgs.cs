/*
 * Event data naming a player, a life amount and whether it is a gain.
 */
using System;

public class LifeChangingEventArgs : EventArgs
{
	public PlayerController player;
	public float loss;
	public bool isGain;
}
