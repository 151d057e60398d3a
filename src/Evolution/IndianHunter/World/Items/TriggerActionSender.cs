/*
 * Sends TriggeredOn on enter and on every stay frame, and TriggeredOff on exit, to the "TRIGGERS"
 * channel, named after this GameObject and carrying the other collider.
 */
using UnityEngine;


namespace Evolution.IndianHunter.World.Items
{
    [AddComponentMenu("! EVO !/Items/Trigger Sender")]
    public class TriggerActionSender : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            new ActionData(this, name, ActionState.TriggeredOn, other).Send("TRIGGERS");
        }

        private void OnTriggerExit(Collider other)
        {
            new ActionData(this, name, ActionState.TriggeredOff, other).Send("TRIGGERS");
        }

        /// <summary>
        /// Repeats TriggeredOn each physics step while the collider stays inside.
        /// </summary>
        private void OnTriggerStay(Collider other)
        {
            new ActionData(this, name, ActionState.TriggeredOn, other).Send("TRIGGERS");
        }
    }
}
