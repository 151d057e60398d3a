/*
 * Spawns a copy of FishPrefab at this object's position and rotation once per cooldown, then
 * copies its stream target, waypoint parent name and travel speed onto the new fish and loads its
 * waypoints from that parent name.
 */
using UnityEngine;

namespace Evolution.IndianHunter.AI
{
    public class FishEmitter : MonoBehaviour
    {

        public GameObject FishPrefab;
        public float CooldownForNextEmit = 10.0f;
        private float timestampLastEmit;
        public Transform SetStreamFloatsTowards;
        public string SetFishWaypointsParentObjName = "";
        public float SetTravelSpeed = 0.8f;

    
        void Start()
        {
            timestampLastEmit = Time.time;
        }
	
	
        void Update ()
        {
            // Time.time must exceed the last emit time plus the cooldown, so the first fish
            // appears one full cooldown after Start, not at once.
            if (Time.time>timestampLastEmit+CooldownForNextEmit)
            {
                timestampLastEmit = Time.time;
                _createFish();
            }   
        }
    
    
        void _createFish()
        {
            GameObject newFishObj = Instantiate(FishPrefab, transform.position, transform.rotation) as GameObject;
            // The prefab must carry a FishAI component, or the assignments below have nothing to
            // write to.
            FishAI fish = newFishObj.GetComponent<FishAI>();
            fish.StreamFloatsTowards            = SetStreamFloatsTowards;
            fish.FishWaypointsParentObjName     = SetFishWaypointsParentObjName;
            fish.TravelSpeed                    = SetTravelSpeed;
            fish.FetchFishWaypointsAfterObjectName(SetFishWaypointsParentObjName);
        }
    }
}
