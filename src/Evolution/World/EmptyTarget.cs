/*
 * Targetable with no visuals or behaviour of its own, positioned only by the Transform assigned to
 * it. Its click and marking hooks are empty virtual methods for subclasses to fill.
 */
using System;
using UnityEngine;

namespace Evolution.World
{
    public class EmptyTarget : ITargetable
    {
        private Action _destroyed;

        public event Action Destroyed
        {
            add { _destroyed += value; }
            remove { _destroyed -= value; }
        }

        public virtual bool IsInRange(float maxDistance, Vector3 fromPos)
        {
            // Compares squared distances to avoid a square root: a maxDistance of 10 means within
            // 100 squared units. Transform must be set first.
            return ((this.Transform.position - fromPos).sqrMagnitude < maxDistance*maxDistance);
        }

        public virtual void OnClick()
        {
            
        }

        public virtual void Mark()
        {
            
        }

        public virtual void Unmark()
        {
            
        }

        public Transform Transform
        {
            get;
            set;
        }

        public virtual float GetDistance(Vector3 fromPos)
        {
            // Returns the squared distance, so compare the result only with other squared values.
            return (Transform.position - fromPos).sqrMagnitude;
        }

        public Transform Center
        {
            get { return Transform; }
        }

        public bool IsMarked
        {
            get;
            private set;
        }

        public virtual Vector3[] GetHitzone(Hitzone hitzone)
        {
            // Returns one zero vector whatever hitzone is asked for.
            return new Vector3[] {Vector3.zero};
        }        
    }
}
