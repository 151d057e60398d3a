/*
 * Lists the animal species with fixed int values 0 through 20, and Unknown as 21, so a stored or
 * cast number always maps to the same member.
 */
namespace Evolution.IndianHunter.Types
{
	public enum AnimalType : int
	{
		Beaver = 0,
		Badger = 1,
		Bison = 2,
		Raccoon = 3,
		Elk = 4,
		Hare = 5,
		Grizzly = 6,
		Rattlesnake = 7,
		Coyote = 8,
		PrairieDog = 9,
		Mustang = 10,
		Cougar = 11,
		RedtailBussard = 12,
		Vulture = 13,
		Wapiti = 14,
		Wolf = 15,
		Porcupine = 16,
		Turkey = 17,
		Wolverine = 18,
		BlackBear = 19,
		Eagle = 20,
		Unknown = 21
	}
}
