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
		ButtonInactive_2
	}
}
