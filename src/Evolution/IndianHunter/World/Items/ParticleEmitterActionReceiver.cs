/*
 * Starts and stops the required ParticleSystem when its ActionName is switched on or off on the
 * "PARTICLES" channel, registering in Awake and unregistering in OnDestroy.
 */
using Evolution.Common;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [RequireComponent(typeof(ParticleSystem))]
    [AddComponentMenu("! EVO !/Items/Particle Action-Receiver")]
    public class ParticleEmitterActionReceiver : MonoBehaviour
    {
        public string ActionName;

        private ParticleSystem _ParticleSystem;

        private void Awake()
        {
            // Initialize Objects
            _ParticleSystem = GetComponent<ParticleSystem>();

            // Listen to actionchannel
            EvoApplication.ActionChannels["PARTICLES"].Add(HandleActionData);
        }

        private void OnDestroy()
        {
            EvoApplication.ActionChannels["PARTICLES"].Remove(HandleActionData);
        }

        /// <summary>
        /// Other names, and states other than TriggeredOn and TriggeredOff, are ignored.
        /// </summary>
        private void HandleActionData(ActionData data)
        {
            if (data.Name != ActionName) return;

            if (data.State == ActionState.TriggeredOn)
                _ParticleSystem.Play();
            else if (data.State == ActionState.TriggeredOff)
                _ParticleSystem.Stop();
        }
    }
}
