/*
 * Raises its object by floatingSpeed on every frame until lifeTime runs out, then destroys it. The
 * rise is per frame, so at 60 fps the default 0.3 seconds lasts about 18 frames and moves about
 * 0.072 units.
 */
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	class OneShotPointTextBehaviour : MonoBehaviour
	{
		public float lifeTime = 0.3f;
		public float floatingSpeed = 0.004f;
	
		void Awake () 
		{
	
		}
	
		void Update () 
		{
			lifeTime -= Time.deltaTime;
		
			if (lifeTime > 0) {
				transform.position = new Vector3(transform.position.x, transform.position.y + floatingSpeed, transform.position.z);
			
			
			}
			else {
				GameObject.Destroy(gameObject);
			}
		
		}
	
	}
}
