/*
 * Picks a random point around the group's shared waypoint and stores it as the NPC's next
 * destination, together with that waypoint's maximum distance. The point keeps the waypoint's
 * height and varies only in x and z.
 */
using System;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectGroupWaypointAction : ActionNode
    {
        public SelectGroupWaypointAction(string name= null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            internalBlackboard.nextDestination = GetCircleWaypointOnTarget();
            internalBlackboard.nextDestinationMaxDistance = groupBlackboard.NextGroupBisonWaypoint.MaxDistance;
            return NodeState.success;
        }

        protected Vector3 GetCircleWaypointOnTarget()
        {
            Vector3 nextDestinationPosition;

            float radius = 0;
            // Distance from the waypoint is uniform from 0 to MaxDistance, so points fall more
            // densely near the center.
            float randomRadius = UnityEngine.Random.Range(0f, groupBlackboard.NextGroupBisonWaypoint.MaxDistance);
            // The angle is drawn from 0 to 350 degrees, not a full turn.
            radius = UnityEngine.Random.Range(0f, 350f);
            Vector2 ret = PointOnCircle(randomRadius, radius, new Vector2(groupBlackboard.NextGroupBisonWaypoint.transform.position.x, groupBlackboard.NextGroupBisonWaypoint.transform.position.z));
            nextDestinationPosition = new Vector3(ret.x, groupBlackboard.NextGroupBisonWaypoint.transform.position.y, ret.y);

            return nextDestinationPosition;
        }
        protected static Vector2 PointOnCircle(float radius, float angleInDegrees, Vector2 origin)
        {
            // Convert from degrees to radians via multiplication by PI/180        
            float x = (float)(radius * Math.Cos(angleInDegrees * Math.PI / 180F)) + origin.x;
            // For radius 10 at 90 degrees around (5, 7), the cosine is about 0 and the sine is 1,
            // giving roughly (5, 17). The 2D y becomes world z.
            float y = (float)(radius * Math.Sin(angleInDegrees * Math.PI / 180F)) + origin.y;

            return new Vector2(x, y);
        }
    }
}
