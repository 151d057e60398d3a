/*
 * Shows or hides this object on demand: it listens on the "GAMEOBJECTS" channel for its ActionName
 * and switches its Renderer, Collider and InfoItem on for TriggeredOn and off for TriggeredOff.
 * Awake only deactivates the InfoItem, leaving renderer and collider as they were placed.
 */
using Evolution.Common;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [AddComponentMenu("! EVO !/Items/GameObject Action-Receiver")]
    public class GameObjectActionReceiver : MonoBehaviour
    {
        public string ActionName;

        private Collider _Collider;
        private Renderer _Renderer;
        private InfoItem _InfoItem;

        private void Awake()
        {
            // Initialize Objects
            _Collider = GetComponent<Collider>();
            _Renderer = GetComponent<Renderer>();

            // Listen to actionchannel
            EvoApplication.ActionChannels["GAMEOBJECTS"].Add(HandleActionData);

            // Keeps the info box hidden until the object is switched on.
            _InfoItem = GetComponent<InfoItem>();
            if (_InfoItem != null)
            {
                _InfoItem.Active = false;
            }
        }

        private void OnDestroy()
        {
            // Unregisters so the channel no longer calls into this destroyed component.
            EvoApplication.ActionChannels["GAMEOBJECTS"].Remove(HandleActionData);

            _InfoItem = null;
        }

        /// <summary>
        /// Each component is optional; missing ones are skipped. Other names and states leave
        /// everything unchanged.
        /// </summary>
        private void HandleActionData(ActionData data)
        {
            if (data.Name != ActionName) return;

            if (data.State == ActionState.TriggeredOn)
            {
                if (_Renderer != null)
                    _Renderer.enabled = true;

                if (_Collider != null)
                    _Collider.enabled = true;

                if (_InfoItem != null)
                    _InfoItem.Active = true;
            }
            else if (data.State == ActionState.TriggeredOff)
            {
                if (_Renderer != null)
                    _Renderer.enabled = false;

                if (_Collider != null)
                    _Collider.enabled = false;

                if (_InfoItem != null)
                    _InfoItem.Active = false;
            }
        }
    }
}
