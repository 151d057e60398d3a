/*
 * On the first entry of a PlayerCharacter, applies ActionType to the listed NPCs. For Target, each
 * NPC with a HorseExtension is sent toward Target, and an NPC without one is destroyed.
 */
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;

using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
	[AddComponentMenu("! EVO !/Triggers/NpcActionTrigger")]
	public class NpcActionTrigger : MonoBehaviour
	{
		public NpcAction ActionType;

		public GameObject[] NPCs;

		public GameObject Target;

		public bool SingleUse = true;

		bool alreadyUsed = false;

		void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.GetComponent<PlayerCharacter>() == null)
				return;

			if (alreadyUsed)
				return;

			switch(this.ActionType)
			{
				case NpcAction.Target:
					if (this.NPCs != null && this.Target != null)
					{
						foreach (GameObject go in this.NPCs)
						{
							HorseExtension horse = go.GetComponent<HorseExtension>();
							if (horse != null)
							{
								horse.SetDestination(Target);
							}
							else
							{
								Destroy(go);
							}
						}
					}
					break;
			}
			// Reached for every action type, and also when NPCs or Target is null, so the trigger
			// is spent either way.
			this.collider.enabled = false;
			alreadyUsed = true;

		}
	}
}
