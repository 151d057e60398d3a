

/*
 * Defines the player team and the deer team as shared Team objects, and sets the player hostile
 * toward the deers when the class loads.
 */
namespace Evolution.IndianHunter
{
    public static class Teams
    {
        public static readonly Team Player = new Team("TEAM_LAKOTA");
        public static readonly Team Deers = new Team("TEAM_DEERS");


        static Teams()
        {
            Player[Deers] = TeamRelationship.Hostile;
        }
    }
}
