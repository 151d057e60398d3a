/*
 * Feeds noise settings to any NoiseSystem on a collider inside this trigger: each physics step
 * while it stays, a new modifier is added, and with RemoveWhenTriggered one is also added on entry
 * before this component removes itself.
 */
using Evolution.IndianHunter.Character;
using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
    [AddComponentMenu("! EVO !/Triggers/NoiseTrigger")]
    public class NoiseTrigger : MonoBehaviour
    {
        /// <summary>
        /// Null fields mean "no change" for that setting.
        /// </summary>
        private class NoiseModifierImp : INoiseModifier
        {
            public float? AbsoluteValue { get; set; }
            public float? Damping { get; set; }
        }

        public bool RemoveWhenTriggered = false;
        
        public float NoiseInDecibel;
        public float Modifier;


        void OnTriggerEnter(Collider other)
        {
            if (RemoveWhenTriggered)
            {
                // NoiseInDecibel ≤ 0 or Modifier 0 become null; 60 dB with Modifier 0 gives
                // AbsoluteValue 60 and no damping.
                var modifier = new NoiseModifierImp
                    {
                        AbsoluteValue = NoiseInDecibel <= 0 ? null : (float?)NoiseInDecibel,
                        Damping = Modifier == 0 ? null : (float?)Modifier,
                    };

                var noise = other.GetComponent<NoiseSystem>();
                if (noise != null)
                    noise.AddModifier(modifier);

                // Destroys only this component; the GameObject and its collider stay.
                Destroy(this);
            }
        }

        /// <summary>
        /// Runs regardless of RemoveWhenTriggered, adding a fresh modifier object every step.
        /// </summary>
        private void OnTriggerStay(Collider other)
        {
            var modifier = new NoiseModifierImp
            {
                AbsoluteValue = NoiseInDecibel <= 0 ? null : (float?)NoiseInDecibel,
                Damping = Modifier == 0 ? null : (float?)Modifier,
            };

            var noise = other.GetComponent<NoiseSystem>();
            if (noise != null)
                noise.AddModifier(modifier);
        }
    }
}
