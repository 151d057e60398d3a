/*
 * Enumerates four kinds of harvestable source, with default values 0 to 3.
 */
namespace Evolution.IndianHunter
{
    public enum HarvestableType
    {
        Animal,
        Plant,
        Stone,
        Wood
    }
}
