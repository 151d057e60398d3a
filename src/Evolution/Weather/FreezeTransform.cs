/*
 * Keeps an object's rotation and position pinned while its parent moves. Awake records the current
 * world rotation as the lock. Each LateUpdate then restores the chosen rotation components and
 * places the object at a fixed offset from its parent, which overrides any motion made earlier in
 * the frame.
 */
using UnityEngine;

namespace Evolution.Weather
{
	public class FreezeTransform : MonoBehaviour
	{
		Quaternion lockRotation=Quaternion.identity;
		Vector3 lockPosition=Vector3.zero;
		public bool LockRotationAxisX;
		public bool LockRotationAxisY;
		public bool LockRotationAxisZ;

		public Vector3 LockPosition{set{lockPosition=value;}}
		public Quaternion LockRotation{set{lockRotation=value;}}

		// Use this for initialization
		void Awake ()
		{
			lockRotation=transform.rotation;
			transform.localPosition=lockPosition;			
		}
	
		// Update is called once per frame
		void LateUpdate ()
		{
			Quaternion newRot=transform.rotation;
			// Combinations are tested from most to fewest axes, so the three-axis case restores
			// the whole rotation, w included.
			if(LockRotationAxisX&&LockRotationAxisY&&LockRotationAxisZ)
				transform.rotation=lockRotation;
			else if(LockRotationAxisX&&LockRotationAxisZ)
			{
				// These are raw quaternion components, not Euler angles; w is kept from the
				// current rotation.
				newRot.x=lockRotation.x;
				newRot.z=lockRotation.z;
				transform.rotation=newRot;
			}else if(LockRotationAxisX&&LockRotationAxisY)
			{
				newRot.x=lockRotation.x;
				newRot.y=lockRotation.y;
				transform.rotation=newRot;
			}
			else if(LockRotationAxisY&&LockRotationAxisZ)
			{
				newRot.y=lockRotation.y;
				newRot.z=lockRotation.z;
				transform.rotation=newRot;
			}
			else if(LockRotationAxisX)
			{
				newRot.x=lockRotation.x;
				transform.rotation=newRot;
			}
			else if(LockRotationAxisY)
			{
				newRot.y=lockRotation.y;
				transform.rotation=newRot;
			}
			else if(LockRotationAxisZ)
			{
				newRot.z=lockRotation.z;
				transform.rotation=newRot;
			}
			
			//freeze position
			if(transform.parent!=null)
				transform.position=transform.parent.transform.position+lockPosition;
			else 
				transform.position=lockPosition;
		}

	}
}
