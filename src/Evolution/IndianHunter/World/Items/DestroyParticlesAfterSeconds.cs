/*
 * Waits Time seconds after start, stops the required ParticleSystem so it emits no more, then
 * destroys the object three seconds later so live particles can fade out.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [RequireComponent(typeof(ParticleSystem))]
    [AddComponentMenu("! EVO !/Items/Destroy-Particles-After-Seconds")]
    public class DestroyParticlesAfterSeconds : MonoBehaviour
    {
        public float Time = 4;

        //Start is called before the first frame update
        private void Start()
        {
            StartCoroutine(StopAndDestroy());
        }

        private IEnumerator StopAndDestroy()
        {
            yield return new WaitForSeconds(Time);
            var ps = GetComponent<ParticleSystem>();
            ps.Stop();

            Destroy(gameObject, 3.0f);
        }
    }
}
