/*
 * When started as a coroutine and a Light is attached, flashes the light several times at random
 * intensities between MinLight and MaxLight, with short random gaps, then pauses.
 */
using UnityEngine;
using System.Collections;

namespace Evolution.IndianHunter.World.Items
{
	[RequireComponent(typeof(AudioSource))]
	[AddComponentMenu("! EVO !/Sounds/RandomSoundPlayer")]
	public class RandomThunderPlayer : MonoBehaviour
	{
		public float MinLight = 0.3f;
		public float MaxLight = 1f;

		public IEnumerator PlayLights()
		{
			if (this.light != null)
			{
				float flashes = (int)(Random.Range(1f, 5f));
				// The loop runs flashes + 1 times: a roll of 2.7 truncates to 2, giving three
				// flashes.
				for (int flash = 0; flash <= flashes; flash++)
				{
					this.light.intensity = Random.Range(MinLight, MaxLight);
					this.light.enabled = true;
					yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));
					this.light.enabled = false;
					yield return new WaitForSeconds(Random.Range(0.00f, 0.1f));
				}
				yield return new WaitForSeconds(Random.Range(0.2f, 1f));
			}
			yield return null;
		}
	}
}
