/*
 * Holds one item type's crafting state: its level and the Unix time its crafting started, where 0
 * means no timer.
 */
namespace Evolution.IndianHunter.World
{
    public class CraftingStatus
    {
        public int CraftingTime;
        public int Level;

        public CraftingStatus(int level, int craftingTime)
        {
            this.Level = level;
            this.CraftingTime = craftingTime;
        }
    }
}
