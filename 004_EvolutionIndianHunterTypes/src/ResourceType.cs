namespace Evolution.IndianHunter.Types
{
	public enum ResourceType : int
	{
		Feather = 0,
		Skin = 1,
		Food = 2,
		Bone = 3,
		Worker = 4,
		BeaverSkin = 5,
		/// <summary>
		/// Time and later members follow from BeaverSkin = 5, so Time is 6.
		/// </summary>
		Time,
		RerollPotion,
		MedicalPlant,
		PoisonousPlant,
		Wood
	}
}
