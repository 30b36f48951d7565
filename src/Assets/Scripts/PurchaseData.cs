/*
 * Serializable purchase flags, where the full game starts unlocked and the other unlock starts
 * locked.
 */
using System;

[Serializable]
public class PurchaseData
{
	public bool fullGameUnlocked = true;

	public bool fullDrawnBelowUnlocked;
}
