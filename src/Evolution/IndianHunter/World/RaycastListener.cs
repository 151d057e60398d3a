/*
 * A single touch listener, created by the static constructor and registered with the TouchManager,
 * claims touches only while Active is set. On a touch that begins, it casts a ray from the main
 * camera through the touch point and gives the hit to the first component on the hit transform
 * that implements IRaycastReceiver. InfoItem reads Active too, so one flag gates both touch hits
 * and point awards.
 */
using Evolution.Common;
using Lanvovio;
using UnityEngine;

namespace Evolution.IndianHunter.World
{
    /// <summary>
    ///     Lanvovio ITouchListener: performs RayCasts on all received touch events and triggers all scripts
    ///     attached to the target GameObject that implement IRayCastReceiver
    /// </summary>
    public sealed class RaycastListener : ITouchListener, IPriorityItem
    {
        /// <summary>
        /// Runs once before first use, so Instance always exists and is already registered.
        /// </summary>
        static RaycastListener()
        {
            Instance = new RaycastListener();
        }

        public RaycastListener()
        {
            // Inactive by default, so touches pass through until some code sets Active.
            Active = false;
            TouchManager.Instance.AddListener(this);
        }

        public static RaycastListener Instance { get; private set; }

        public bool Active { get; set; }

        #region IPriorityItem implementation

        int IPriorityItem.Priority
        {
            get { return 0; }
        }

        #endregion

        #region ITouchListener implementation

        /// <summary>
        /// Reports the touch as in range only while Active, so while inactive the listener declines
        /// touches.
        /// </summary>
        bool ITouchListener.IsInRange(Touch touch)
        {
            return Active;
        }

        bool ITouchListener.ProcessTouchInput(Touch touch)
        {
            // Only the starting phase is handled; moved and ended touches return false.
            if (touch.phase == TouchPhase.Began)
            {
                var ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    // checking if the object of interest is equipped with a script receiver
                    var receivers = hit.transform.GetComponents<Component>();
                    // Stops at the first receiver found and returns true to claim the touch; later
                    // receivers on the same object are not called.
                    foreach (var receiver in receivers)
                    {
                        var script = receiver as IRaycastReceiver;
                        if (script != null)
                        {
                            script.ProcessRaycastHit(hit);
                            return true;
                        }
                    }
                }
            }
            // False when the ray hits nothing or the hit object has no receiver.
            return false;
        }

        #endregion
    }
}
