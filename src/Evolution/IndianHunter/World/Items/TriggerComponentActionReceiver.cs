/*
 * Keeps this object's Collider disabled until its ActionName is switched on over the
 * "TRIGGERCOMPONENTS" channel, then toggles it with TriggeredOn and TriggeredOff.
 */
using Evolution.Common;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [AddComponentMenu("! EVO !/Items/TriggerComponent Action-Receiver")]
    public class TriggerComponentActionReceiver : MonoBehaviour
    {
        public string ActionName;

        private Collider _Collider;

        private void Awake()
        {
            // Initialize Objects
            _Collider = GetComponent<Collider>();
            // Awake expects a Collider on the same object and starts it disabled.
            _Collider.enabled = false;

            // Listen to actionchannel
            EvoApplication.ActionChannels["TRIGGERCOMPONENTS"].Add(HandleActionData);
        }

        private void OnDestroy()
        {
            EvoApplication.ActionChannels["TRIGGERCOMPONENTS"].Remove(HandleActionData);
        }

        /// <summary>
        /// Other names and states leave the collider as it is.
        /// </summary>
        private void HandleActionData(ActionData data)
        {
            if (data.Name != ActionName) return;

            if (data.State == ActionState.TriggeredOn)
                _Collider.enabled = true;
            else if (data.State == ActionState.TriggeredOff)
                _Collider.enabled = false;
        }
    }
}
