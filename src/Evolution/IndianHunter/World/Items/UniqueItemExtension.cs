/*
 * Declares an empty internal class with no members or behavior.
 */
using Evolution;
using Evolution.Components.Character;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;

namespace Evolution.IndianHunter.World.Items
{
	internal class UniqueItemExtension
	{
	}
}
