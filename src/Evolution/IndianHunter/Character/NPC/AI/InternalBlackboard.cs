/*
 * Holds per-NPC state that the behaviour-tree nodes pass to each other; LastNoticedDistance starts
 * at float.MaxValue.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI
{
    public class InternalBlackboard
    {
        public float LastNoticedDistance = float.MaxValue;
        public bool EnemySensed;
        public GameObject lastNoticedFoe;
        public BisonWaypoint NextGotoBisonWaypoint;
        public Vector3 nextDestination;
        public float nextDestinationMaxDistance;
    }

}
