/*
 * Turns the object every frame to face the player, or the main camera if getting the player
 * throws, rotating only about the vertical axis.
 */
using UnityEngine;

namespace Evolution.IndianHunter.World
{
	[AddComponentMenu("! EVO !/Misc/Billboard")]
	public class Billboard : MonoBehaviour
	{
		private Transform Target;

		void Start()
		{
            try
            {
                Target = (EvoApplication.PlayerCharacter as Character.Player.PlayerCharacter).transform;
            }
            catch(System.Exception)
            {
                Target = Camera.mainCamera.transform;
            }
		}

		void Update()
		{
			var dir = Target.position - transform.position;
			// Keeping only the height difference makes LookAt aim at the target's x and z at this
			// object's own height; for example, self (0,1,0) and target (5,3,2) aim at (5,1,2).
			dir.x = dir.z = 0;

			transform.LookAt(Target.position - dir);
		}
	}
}
