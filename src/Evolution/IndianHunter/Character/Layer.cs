namespace Evolution.IndianHunter.Character
{
	/// <summary>
	/// Unity layer indices for code that sets GameObject.layer directly.
	/// </summary>
	public enum Layer
	{
		Weapons = 18
	}
}
