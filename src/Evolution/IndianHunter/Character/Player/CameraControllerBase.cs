/*
 * Declares the camera operations that characters and cutscenes call, such as retargeting, fades
 * and GUI toggles, for concrete controllers to implement, and exposes a completion event for
 * cutscenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evolution;

namespace Evolution.IndianHunter.Character.Player
{
    public abstract class CameraControllerBase : MonoBehaviour 
    {
		/// <summary>
		/// Subclasses invoke this field directly; outside code can only subscribe through
		/// OnCutsceneCompleted.
		/// </summary>
		protected System.Action _cutsceneCompleted;
		public event System.Action OnCutsceneCompleted
		{
			add { _cutsceneCompleted += value; }
			remove { _cutsceneCompleted -= value; }
		}
		
		protected abstract void HandleCharacterMoved(CharacterBase character);
		public abstract void setThrowCameraTarget(GameObject target, float lowLevelValue);
		public abstract bool IsCameraFollowWeapon();
		public abstract void SetCameraBehindPlayer();
		protected abstract IEnumerator resetCameraToCharacter();  
		public abstract void setReleaseCameraTarget();
		public abstract void SetNewPlayerTarget();
		/// <summary>
		/// Cutscene callers pass a camera position, a look target and whether the GUI shows.
		/// </summary>
		public abstract void SetNewCutSceneTarget(Transform position = null, Transform target = null, bool showGUI = false); 
		public abstract void StartFadeOut(float seconds = 5.0f, bool showGUI = false);
		public abstract void StartFadeOutAndStayInBlack(float seconds = 5.0f, bool showGUI = false);
		public abstract void StartFadeIn(float seconds = 5.0f, bool showGUI = false);
		public abstract void SetWindObject(Camera windCam);
		public abstract void SetCameraBlack();
		public abstract void SetCameraNormal();
		protected abstract void EnableGUI(bool enable);
		/// <summary>
		/// The default does nothing, so a subclass that ignores input needs no override.
		/// </summary>
		public virtual void EnableInput(bool enable){}
     }   
}
