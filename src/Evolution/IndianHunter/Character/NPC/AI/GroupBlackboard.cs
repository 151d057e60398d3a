/*
 * Holds the fields that one group of NPCs shares, written and read by the group nodes.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI
{
    public class GroupBlackboard
    {
        public BisonWaypoint NextGroupBisonWaypoint;
        public GameObject lastNoticedFoe;
        public bool shouldFlee;
        public bool shouldMove;
        public bool enemySensed;
    }
}
