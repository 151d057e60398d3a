/*
 * Declares a node type that adds nothing beyond a constructor that takes a name.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public class Random: Node
    {
        public Random(string name = null):base(name)
        {

        }
    }
}
