namespace Evolution.IndianHunter.Types
{
	public enum HarvestStage : int
	{
		/// <summary>
		/// Values are explicit; Default is 3 and comes after the stages.
		/// </summary>
		FirstStage = 0,
		SecondStage = 1,
		AtomicStage = 2,
		Default = 3,
	}
}
