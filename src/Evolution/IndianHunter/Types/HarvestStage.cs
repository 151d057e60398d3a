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

		// Stages the game parts use by name. Names become prefab names ("<Animal>_Alive") and
		// display text, so each is a member of its own; they follow the existing values so none
		// of those moves. Harvestable spawns "Stage + 1" after a collect unless the stage is Dead
		// or Bone, so each chain is listed in its order: a live animal is Alive; Dead is final.
		Alive,
		Complete,
		Skinned,
		Dead,
		// Stages of an animal corpse, in collecting order skin, meat, bones (final): its icons
		// and the tutorial's disposal steps.
		Skin,
		Meat,
		Bone,
		// Disposal stage names of the tutorial, in the same order (skin, meat, bones).
		Tracking,
		Removal,
		Butchering,
		// Tool stages of plants and wood.
		Liana,
		Axe,
		Knife,
	}
}
