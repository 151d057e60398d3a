namespace Evolution.IndianHunter.Types
{
	/// <summary>
	/// The values are positional, so add new sounds at the end.
	/// </summary>
	public enum FeedbackSound
	{
		PointsIncrease,
		PointsDecrease,
		ItemPickedUp,
		ButtonClicked,
		ButtonActive,
		ButtonInactive_1,
		ButtonInactive_2,

		// Names the spirit-animal button uses: a tap while cooling down gets the inactive
		// sound, the end of the cooldown the active one. Never turned into strings, so aliases.
		ButtonOnCooldown = ButtonInactive_1,
		ButtonOffCooldown = ButtonActive
	}
}
