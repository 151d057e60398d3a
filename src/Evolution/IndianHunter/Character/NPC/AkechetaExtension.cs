/*
 * Adds level reactions and push avoidance to a character that also carries an NpcCharacter. Awake
 * subscribes HandleLevelOver to the MISC action channel and HandleLevelLoaded to
 * StateManager.LevelLoaded, and OnDestroy removes both. Collisions and trigger contacts feed
 * CheckAvoidance, and Update switches on random idle clip positions once before running the base
 * update.
 */
using UnityEngine;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Character.NPC;

namespace Evolution.IndianHunter.Character.NPC
{
	[AddComponentMenu("! EVO !/Alive/Extension-Akecheta")]
	[RequireComponent(typeof(NpcCharacter))]
	public class AkechetaExtension : NPCBaseWithBodyParts
	{
		public LayerMask DontPushNpcAtLayer = IHData.Instance.DontPushLayer;

		private bool _UseRandomIdleAnimationsSet = false;

		#region Messaging
		protected override void Awake() {
			if (EvoApplication.ActionChannels != null)
				EvoApplication.ActionChannels["MISC"].Add(this.HandleLevelOver);

			StateManager.LevelLoaded += this.HandleLevelLoaded;

			base.Awake();
		}

		private void OnControllerColliderHit(ControllerColliderHit hit)
		{
			CheckAvoidance(hit.transform.root.gameObject);
		}

		private void OnTriggerEnter(Collider other)
		{
			CheckAvoidance(other.transform.root.gameObject);
		}

		private void CheckAvoidance(GameObject other)
		{
			// Tests the other root's layer bit in the mask: layer 8 gives 1 << 8 = 256, so the
			// object is noticed only if the mask has that bit set. It then receives MoveOutOfWay
			// with this NPC's forward direction, and objects without a receiver are ignored.
			bool notice = ((DontPushNpcAtLayer.value & (1 << other.layer)) != 0);
			if (notice)
			{
				other.transform.root.BroadcastMessage("MoveOutOfWay", transform.forward, SendMessageOptions.DontRequireReceiver);
			}
		}

		void OnDestroy() {
			EvoApplication.ActionChannels["MISC"].Remove(this.HandleLevelOver);
			StateManager.LevelLoaded -= this.HandleLevelLoaded;
		}
		#endregion

		private void HandleLevelLoaded(Level level)
		{
			// In the hunt tutorial and reader levels the character starts injured.
			if(level.LevelID == LevelID.HuntTutorial || 
				level.LevelID == LevelID.HuntReader)
			{
				this.gameObject.GetComponent<NpcCharacter>().State = CharacterState.Injured;
			}
		}

		private void HandleLevelOver(ActionData data)
		{
			// Reacts only to actions named IH_LEVEL_..._OVER outside Level_07; three or more
			// feathers play rating_pos, so two feathers give rating_neg.
			if (data.Name.StartsWith ("IH_LEVEL_") && data.Name.EndsWith ("_OVER") && StateManager.LevelStates.Level != Level.Level_07) {
				int level_feathers	= StateManager.LevelStates.Feathers;
				string action		= "rating_neg";

				if(level_feathers >= 3) {
					action = "rating_pos";
				}

				NPCAnimationController anim_controller = gameObject.GetComponent<NPCAnimationController> ();
				
				anim_controller.StartCoroutine(
					anim_controller.StartAnimation(
						action,
						0.0f,
						0.2f,
						() => {
							return true;
						}
					)
				);

				// play bong on level end
				AudioSource.PlayClipAtPoint(IHData.Instance.Bong,Vector3.zero,StateManager.EffectsVolume);
			}
		}

		protected override void Update()
		{
			if ( ! this._UseRandomIdleAnimationsSet) {
				NPCAnimationController animationController = this.GetComponent<NPCAnimationController>();
				if(animationController != null)
					animationController.UseRandomIdleClipPosition = true;
				
				// Set even when no NPCAnimationController was found, so the lookup runs only on
				// the first Update.
				this._UseRandomIdleAnimationsSet = true;
			}

			base.Update();
		}
	}
}
