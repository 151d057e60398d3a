/*
 * A trigger zone that reroutes any FishAI swimming into it by giving it a new waypoint set and a
 * new stream target.
 */
using UnityEngine;

namespace Evolution.IndianHunter.AI
{
    public class FishMovementChangeZone : MonoBehaviour
    {

        public Transform NewFishStreamTowardsTarget;
        public string NewFishWaypointParentName;


        void OnTriggerEnter(Collider enteredCollider)
        {
            FishAI fish = enteredCollider.gameObject.GetComponent<FishAI>();
            if (fish!=null)
            {
                ActionNewFishWaypointParentName(fish);
                ActionNewFishStreamTowardsTarget(fish);
            }
        }


        void ActionNewFishStreamTowardsTarget(FishAI fish)
        {
            fish.StreamFloatsTowards = NewFishStreamTowardsTarget;
        }

        void ActionNewFishWaypointParentName(FishAI fish)
        {
            // The old waypoints are cleared before the new set is fetched, so the fish follows
            // only the zone's set from here on.
            fish.ClearFishWaypoints();
            fish.FetchFishWaypointsAfterObjectName(NewFishWaypointParentName);
        }
    }
}
