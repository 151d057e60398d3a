/*
 * Enumerates animal kinds with explicit values from 0 upward, with separate entries for sexes and
 * young of some species. NoAnimal, at 26, follows the 26 animal entries 0 to 25.
 */
namespace Evolution.IndianHunter
{
    public enum AnimalType
    {
        Beaver = 0,
        Badger = 1,
        BisonMale = 2,
        BisonFemale = 3,
        BisonBaby = 4,
        Raccoon = 5,
        Elk = 6,
        Hare = 7,
        GrizzlyMale = 8,
        GrizzlyFemale = 9,
        GrizzlyBaby = 10,
        Rattlesnake = 11,
        Coyote = 12,
        PrairieDog = 13,
        Mustang = 14,
        Cougar = 15,
        RedtailBussard = 16,
        Vulture = 17,
        WapitiMale = 18,
        WapitiFemale = 19,
		Wolf = 20,
        Porcupine = 21,
        Turkey = 22,
        Wolverine = 23,
        BlackBear = 24,
        Eagle = 25,
        NoAnimal = 26
    }
}
