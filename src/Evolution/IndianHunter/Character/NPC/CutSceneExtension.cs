/*
 * Drives the two-character ending of level 12. The instance whose StartCutScene is called becomes
 * the controller and, through the partner's component on AkechetaNPC, takes both characters from
 * walking together through an embrace to mounting their horses and riding off before a fade. Each
 * instance keeps its own state in one of two enums. DestinationReached advances the controller's
 * Chayton state or the partner's Akecheta state, and the cutscene coroutine checks those states
 * every 0.1 seconds to move on. The partner starts its own mount when it reaches its horse, while
 * the controller's mount is started from the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Evolution.Common;
using Evolution.IndianHunter.Character.Player;

namespace Evolution.IndianHunter.Character.NPC
{
	[RequireComponent(typeof(NpcCharacter))]
	public class CutSceneExtension:CrowExtension
	{
		/// <summary>
		/// Controller steps. DestinationReached moves IsWalkingToAkecheta to IsReadyForEmbracing
		/// and IsWalkingToHorse to IsMountingOnHorse, and mounting sets IsRidingToSunsets.
		/// </summary>
		public enum CharacterMovementStateLevel12 
		{
			IsRidingToAkecheta,
			IsMountingOff,
			IsWalkingToAkecheta,
			IsReadyForEmbracing,
			IsEmbrassingAkecheta,
			IsWalkingToHorse,
			IsMountingOnHorse,
			IsRidingToSunsets,
		};
		
		/// <summary>
		/// Partner steps. The controller sets them through SetAkechetaMovementStateLevel12, and the
		/// partner's own DestinationReached advances them.
		/// </summary>
		public enum AkechetaCharacterMovementStateLevel12 
		{
			IsWalkingToChayton,
			IsReadyForEmbracing,
			IsEmbrassingChayton,
			IsWalkingToHorse,
			IsMountingOnHorse,
			IsRidingToSunsets
		};
		
		private CharacterMovementStateLevel12 ChaytonMovementState;
		private AkechetaCharacterMovementStateLevel12 AkechetaMovementState;
		/// <summary>
		/// Set by StartCutScene before the coroutine starts; it aims the cutscene view and runs the
		/// closing fades.
		/// </summary>
		private CameraControllerBase _Camera;
		
		/// <summary>
		/// Stays false on the partner. _PlayCutScene sets it on the instance that runs the
		/// cutscene, and it decides which enum DestinationReached and mounting update.
		/// </summary>
		public bool IsController = false;
		public GameObject AkechetaNPC = null;
		public GameObject AkechetaWaypoint_WalkTo_1 = null;
		public GameObject AkechetaWaypoint_WalkTo_2 = null;
		public GameObject AkechetaWaypoint_RideTo = null;
		public GameObject AkechetaHorse_WalkTo = null;
		
		public GameObject ChaytonWaypoint_WalkTo_1 = null;
		public GameObject ChaytonWaypoint_RideTo_1 = null;
		public GameObject ChaytonWaypoint_WalkTo_2 = null;
		public GameObject ChaytonHorse_WalkTo = null;
		public GameObject CameraPosition = null;
		
	    /// <summary>
	    /// Called on arrival at a waypoint. Only the walk-to states change, so an arrival in any
	    /// other state is ignored. Unlike the controller, the partner begins mounting right here
	    /// once it reaches its horse.
	    /// </summary>
	    protected override void DestinationReached(BisonWaypoint theWayPoint)
	    {
	        Debug.Log("DestinationReached: " + gameObject.name);

			if(IsController)
			{
				if(ChaytonMovementState == CharacterMovementStateLevel12.IsWalkingToAkecheta)
				{
					ChaytonMovementState = CharacterMovementStateLevel12.IsReadyForEmbracing;
				}
				else if(ChaytonMovementState == CharacterMovementStateLevel12.IsWalkingToHorse)
				{
					ChaytonMovementState = CharacterMovementStateLevel12.IsMountingOnHorse;
				}
			}
			else
			{
				if(AkechetaMovementState == AkechetaCharacterMovementStateLevel12.IsWalkingToChayton)
					AkechetaMovementState = AkechetaCharacterMovementStateLevel12.IsReadyForEmbracing;
				else if(AkechetaMovementState == AkechetaCharacterMovementStateLevel12.IsWalkingToHorse)
				{
					AkechetaMovementState = AkechetaCharacterMovementStateLevel12.IsMountingOnHorse;
					StartMountForEndsequence();
				}
			}
	    }
	
	    public void StartCutScene(CameraControllerBase Camera)
	    {
			_Camera = Camera;
	        // The coroutine does nothing outside level 12.
	        StartCoroutine(_PlayCutScene());
	    }
	
		/// <summary>
		/// Replaces the inherited coroutine with one that waits a single frame and does nothing
		/// else.
		/// </summary>
		protected override IEnumerator InitFollowCharacterInLevel12()
		{
			yield return null;
		}

	    private IEnumerator _PlayCutScene()
	    {
	        if (_IsLevel12())
	        {
				Debug.Log("Starting Cutscene in Level 12");
				CutSceneExtension AkechetaExt = AkechetaNPC.GetComponent<CutSceneExtension>();
		
				IsController = true;
				IsRunning = true;
				ChaytonMovementState = CharacterMovementStateLevel12.IsWalkingToAkecheta;
				MoveToWaypoint(ChaytonWaypoint_WalkTo_1.GetComponent<NpcLevel12BisonWaypoint>());
				
				AkechetaExt.IsRunning = true;
				AkechetaExt.SetAkechetaMovementStateLevel12(AkechetaCharacterMovementStateLevel12.IsWalkingToChayton);
				AkechetaExt.MoveToWaypoint(AkechetaWaypoint_WalkTo_1.GetComponent<NpcLevel12BisonWaypoint>());
				
				// Goes on only when both have arrived; while either one is still walking, the loop
				// keeps running.
				while (ChaytonMovementState == CharacterMovementStateLevel12.IsWalkingToAkecheta  ||  AkechetaExt.GetAkechetaMovementState() == AkechetaCharacterMovementStateLevel12.IsWalkingToChayton)
				{
					yield return new WaitForSeconds(0.1f);
				}
	
				IsRunning = false;
				AkechetaExt.IsRunning = false;
				
				// The horses walk to their meeting points while the embrace plays.
				AkechetaExt.Level6Horse.GetComponent<NpcCharacter>().SetDestination(AkechetaHorse_WalkTo.transform.position, 0.2f , 0.8f);
				Level6Horse.GetComponent<NpcCharacter>().SetDestination(ChaytonHorse_WalkTo.transform.position, 0.2f , 0.8f);
			
				// Collision and avoidance are off while both characters are snapped onto their
				// first waypoints and the embrace plays. They are turned back on before the
				// characters walk to the horses.
				GetComponent<CharacterController>().enabled = false;
				GetComponent<LocalAvoidance>().enabled = false;
				AkechetaNPC.GetComponent<CharacterController>().enabled = false;
				AkechetaNPC.GetComponent<LocalAvoidance>().enabled = false;
				
				Transform autoCamera = null;
				// Checks only direct children for one named CamTarget. If several match, the last
				// one wins, and if none match the camera aims at this transform.
				foreach(Transform item in transform)
				{
					if(item.name == "CamTarget"){
						autoCamera = item;
				}
				}
				if(autoCamera == null)
					autoCamera = transform;
				_Camera.SetNewCutSceneTarget(CameraPosition.transform, autoCamera, true);
				
				
				transform.position = ChaytonWaypoint_WalkTo_1.transform.position;
				AkechetaNPC.transform.position = AkechetaWaypoint_WalkTo_1.transform.position;
				
				LookAtTarget(AkechetaNPC.transform.position);
				AkechetaNPC.GetComponent<CutSceneExtension>().LookAtTarget(this.transform.position);
				
				// Facing is set both before and after the short wait.
				yield return new WaitForSeconds(0.2f);
				
				LookAtTarget(AkechetaNPC.transform.position);
				AkechetaNPC.GetComponent<CutSceneExtension>().LookAtTarget(this.transform.position);
				
				AkechetaExt.SetAkechetaMovementStateLevel12(AkechetaCharacterMovementStateLevel12.IsEmbrassingChayton);
				AkechetaExt.PlayAttendiveAnimation(0);
				// The partner's embrace animation starts without being waited for; the coroutine
				// waits only for this character's first attendive animation.
				yield return StartCoroutine(_PlayAnimation(AttendiveAnimations[0]));
				
				GetComponent<CharacterController>().enabled = true;
				GetComponent<LocalAvoidance>().enabled = true;
				AkechetaNPC.GetComponent<CharacterController>().enabled = true;
				AkechetaNPC.GetComponent<LocalAvoidance>().enabled = true;
	
				ChaytonMovementState = CharacterMovementStateLevel12.IsWalkingToHorse;
				AkechetaExt.SetAkechetaMovementStateLevel12(AkechetaCharacterMovementStateLevel12.IsWalkingToHorse);
				
				MoveToWaypoint(ChaytonWaypoint_WalkTo_2.GetComponent<NpcLevel12BisonWaypoint>());
				AkechetaExt.MoveToWaypoint(AkechetaWaypoint_WalkTo_2.GetComponent<NpcLevel12BisonWaypoint>());
	
				// Both horses are held in place with speed 0 while the riders walk to them.
				AkechetaExt.Level6Horse.GetComponent<NpcCharacter>().Speed = 0;
				Level6Horse.GetComponent<NpcCharacter>().Speed = 0;
				
				// This character starts mounting as soon as it reaches its horse. The partner
				// starts its own mount in DestinationReached, so the next loop only waits for it
				// to arrive.
				while (ChaytonMovementState == CharacterMovementStateLevel12.IsWalkingToHorse)
				{
					yield return new WaitForSeconds(0.1f);
				}
				
				StartMountForEndsequence();
				
				while (AkechetaExt.GetAkechetaMovementState() == AkechetaCharacterMovementStateLevel12.IsWalkingToHorse)
				{
					yield return new WaitForSeconds(0.1f);
				}
				
				// A character leaves IsMountingOnHorse in _MountOnHorseAndRideIntoSunset only when
				// Level6HorseBody is set, so this wait depends on both characters having one.
				while (ChaytonMovementState == CharacterMovementStateLevel12.IsMountingOnHorse  ||  AkechetaExt.GetAkechetaMovementState() == AkechetaCharacterMovementStateLevel12.IsMountingOnHorse)
				{
					yield return new WaitForSeconds(0.1f);
				}
				
				// The partner rides with 0.8 and this rider with 0.7 as the last argument. After 5
				// s the screen fades out with seconds 5, and the coroutine waits 8 s before an
				// instant fade-in with seconds 0.
				AkechetaExt.Level6Horse.GetComponent<NpcCharacter>().SetDestination(AkechetaWaypoint_RideTo.transform.position, 0.2f , 0.8f);
				Level6Horse.GetComponent<NpcCharacter>().SetDestination(ChaytonWaypoint_RideTo_1.transform.position, 0.2f , 0.7f);
				yield return new WaitForSeconds(5f);
				_Camera.StartFadeOutAndStayInBlack(5.0f, false);
				yield return new WaitForSeconds(8f);
				_Camera.StartFadeIn(0f, true);
			}
		}

		public void StartMountForEndsequence()
		{
			StartCoroutine(StartMountAniForEndsequence());
		}
		
    	/// <summary>
    	/// Turns toward the horse and stops the NPC's own movement. It then plays the mount
    	/// animation to its end between the two mounting toggles and seats the rider on the horse.
    	/// </summary>
    	public IEnumerator StartMountAniForEndsequence()
		{
			_TurnTowardsTheHorse();
			IsFollowing = true;
			NPCPart.Speed = 0.0f;
			NPCPart.MovementState = MovementState.Idle;
			_StartStopHorseMounting(true);
			yield return StartCoroutine(_PlayAnimation(Level6MountAnimation));
			_StartStopHorseMounting(false);
	        _MountOnHorseAndRideIntoSunset();
		}
		
	    /// <summary>
	    /// Parents the rider to Level6HorseBody. The seat offset (1.15, 0.43, 0) and the 90-degree
	    /// yaw turn are applied only if Level6Horse has a RidingAnimationController, while the
	    /// riding state is set whenever the body exists.
	    /// </summary>
	    protected void _MountOnHorseAndRideIntoSunset()
	    {
	        if (Level6HorseBody != null)
	        {
	            transform.parent = Level6HorseBody.transform;
	
	            if (Level6Horse != null)
	            {
	                var animationController = Level6Horse.GetComponent<RidingAnimationController>();
	                if (animationController != null)
	                {
	                    transform.localPosition = new Vector3(1.15f, 0.43f, 0);
	                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y - 90, transform.eulerAngles.z);
						
	                    animationController.enabled = true;
	                    animationController.StartRideAnimationImmediatly();
	                }
	            }
	
				if(IsController){
					ChaytonMovementState = CharacterMovementStateLevel12.IsRidingToSunsets;
				} else {
					AkechetaMovementState = AkechetaCharacterMovementStateLevel12.IsRidingToSunsets;
				}
			
	        }
	    }

		/// <summary>
		/// index must be within AttendiveAnimations. The animation runs as its own coroutine and
		/// the call returns at once.
		/// </summary>
		public void PlayAttendiveAnimation(int index){
			StartCoroutine(_PlayAnimation(AttendiveAnimations[index]));
		}

		public void SetAkechetaMovementStateLevel12(AkechetaCharacterMovementStateLevel12 newState){
			AkechetaMovementState = newState;
		}
		
		public AkechetaCharacterMovementStateLevel12 GetAkechetaMovementState(){
			return AkechetaMovementState;
		}

		/// <summary>
		/// World up is kept as the up vector, so the character only turns toward the point.
		/// </summary>
		public void LookAtTarget(Vector3 target)
		{
			transform.LookAt(target, Vector3.up);
		}
	}
}
