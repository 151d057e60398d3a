/*
 * Handles a thrown weapon as a physics body from launch to landing. Start gives it a slightly
 * randomized forward velocity and a sideways wind push, and FixedUpdate keeps it facing its
 * velocity and adds wind until _HasLanded. OnCollisionEnter either makes it vanish on humans or
 * horses or lands it as a pickup elsewhere. Subclass constructors overwrite Stats, _Speed and
 * _WindEffectStrength after the field initializers run. WeaponLeftArea hands the camera back and
 * suppresses the later throw-distance report.
 */
using UnityEngine;

using Evolution.IndianHunter;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.AI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Weapons;
using Evolution.IndianHunter.Character.Player;

public class WeaponBase : MonoBehaviour
{
	/// <summary>
	/// Copied into _Speed when an instance is built, so changing it affects only weapons created
	/// afterwards.
	/// </summary>
	public static float Speed = 20.0f;

	protected float _Speed = Speed;
	protected Vector3 _WindEffect = Vector3.zero;
	protected float _WindEffectStrength = 5.0f;
	/// <summary>
	/// Spread of the launch randomization: 0.02 gives factors between 0.98 and 1.02.
	/// </summary>
	protected float _randomValue = 0.02f;
	protected bool _HasLanded = false;
	protected Vector3 _throwStartPosition;
	/// <summary>
	/// Set once by WeaponLeftArea; after that, OnCollisionEnter skips the camera reset and the
	/// distance report.
	/// </summary>
	protected bool _leftArea;
	
	public WeaponStats Stats;
	
	public virtual float DamageMultiplier
	{
		get
		{
			return Stats.damage;
		}
	}
	
	public float GetWindEffectStrength
	{
		get {
			return _WindEffectStrength;
		}
	}
	
	/// <summary>
	/// _TellCollsionInfos calls this once per contact point, passing this weapon, the hit object,
	/// the point and the weapon's velocity; the bool results are not used.
	/// </summary>
	public delegate bool GameObjectHitDelegate( GameObject by, GameObject which, Vector3 point, Vector3 direction );
	protected static GameObjectHitDelegate _GameObjectHitDelegate;
	public static event GameObjectHitDelegate ObjectHit
	{
		add
		{
			_GameObjectHitDelegate += value;
		}
		remove
		{
			_GameObjectHitDelegate -= value;
		}
	}
	
	protected void _TellCollsionInfos( Collision theCollision )
	{
		Debug.LogError("WeaponBase::_TellCollsionInfos>> "+this.gameObject.name+" was hit by "+theCollision.gameObject.name);
		foreach( ContactPoint aContact in theCollision.contacts )
		{
			if( _GameObjectHitDelegate != null )
			{
				Debug.Log("this.gameObject.name: "+this.gameObject.name);
				_GameObjectHitDelegate( this.gameObject, theCollision.gameObject, aContact.point, rigidbody.velocity );
			}
		}
	}

	/// <summary>
	/// Returns false for null, and true when the object carries NPCBaseWithBodyParts or FishAI.
	/// </summary>
	protected static bool IsNPCBaseWithBodyPartsOrFish(GameObject theObject)
	{
		bool returnValue = false;
		
		if(theObject != null)
		{
			if(theObject.GetComponent<NPCBaseWithBodyParts>() != null || theObject.GetComponent<FishAI>() != null)
			{
				returnValue = true;
			}
		}
		
		return returnValue;
	}
	
	void FixedUpdate()
	{
		if( rigidbody != null )
		{
			if( !_HasLanded )
			{
				if( rigidbody.velocity.magnitude > 0.1f )
				{
					this.transform.rotation = Quaternion.LookRotation( rigidbody.velocity );
				}
			}
			if( !_HasLanded )
			{
				rigidbody.AddForce( _WindEffect, ForceMode.Impulse );
			}
			
			// Weapons that fall below y = -40 are removed.
			if( transform.position.y < -40.0f )
			{
				Destroy( this.gameObject );
			}
		}
	}
	
	private int _forbiddenWeaponHitObjectLayer;
	
	void Start()
	{
		_forbiddenWeaponHitObjectLayer = LayerMask.NameToLayer("NPCWithColliders");
		
		float aWindDirection = WindObject.GetWindDirection( transform.eulerAngles.y );
		// Each forward component gets its own factor and the speed one more, so each velocity
		// component lies between 0.9604 and 1.0404 times forward × _Speed, e.g. 23.05 to 24.97 for
		// a forward component of 1 and _Speed 24.
		float lowRandomValue = 1.0f-_randomValue;
		float highRandomValue = 1.0f+_randomValue;
		
		_WindEffect = this.transform.right * Mathf.Sin( aWindDirection )*WindObject.GetWindStrength()*_WindEffectStrength;
		
		Vector3 randomForcor = new Vector3( transform.forward.x * Random.Range( lowRandomValue, highRandomValue ), transform.forward.y * Random.Range( lowRandomValue, highRandomValue ), transform.forward.z * Random.Range( lowRandomValue, highRandomValue ) );
		
		rigidbody.AddForce( randomForcor*_Speed*Random.Range( lowRandomValue, highRandomValue ), ForceMode.VelocityChange);
		// Wind is applied once here and again on every FixedUpdate.
		rigidbody.AddForce( _WindEffect, ForceMode.Impulse );
		
		if( this.animation != null )
		{
			this.animation.Play();
		}

		GetComponent<TrailRenderer>().enabled = true;
		
		// Save throw Start Position:
		_throwStartPosition = transform.position;
		
		// set level border layer:
		int levelBorderLayer = LayerMask.NameToLayer("LevelBorderMask");
		this.gameObject.layer = levelBorderLayer;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		Debug.Log("WeaponBase::OnCollisionEnter>> "+collision.gameObject.name+" was hit by "+gameObject.name);
		
		// Hits on the player, or on objects named char_child or char_child_Riding, are ignored
		// entirely.
		if(collision.gameObject.name == "char_child_Riding" || collision.gameObject.name == "char_child" || collision.gameObject.GetComponent<PlayerCharacter>() != null)
        {
			return;
        }
	
		// Humans and Horses destroy the weapon and release the throw camera, returning before the
		// distance report; the NPCWithColliders layer alone only logs and falls through to the
		// report at the end.
		if(collision.gameObject.layer == _forbiddenWeaponHitObjectLayer 
		   || collision.gameObject.tag == "Humans" || collision.gameObject.tag == "Horses")
		{
			Debug.Log("WeaponBase::OnCollisionEnter>> "+this.gameObject.name+" is in forbiddenWeaponHit Layer or Human or Horse");
		
			bool destoryWeapon = true;
			
			if(collision.gameObject.tag == "Humans" || collision.gameObject.tag == "Horses")
			{
				Destroy(gameObject);
				destoryWeapon = false;
			}
			
			// Camera releasen:
			if(!destoryWeapon)
			{
				StateManager.CurrentPlayerCharacter.Camera.GetComponent<CameraController>().setThrowCameraTarget(null, 0);
				return;
			}
		}
		else
		{
			Debug.Log("WeaponBase::OnCollisionEnter>> "+this.gameObject.name+" hit the ground?");
			
			if(this.audio != null)
			{
				this.audio.volume = Random.Range( 0.7f, 1.0f )*StateManager.EffectsVolume;
				this.audio.pitch = Random.Range( 0.8f, 1.2f );
				this.audio.Play();
			}

			// On any other hit the weapon lands: it becomes a pickup, keeps its collider and
			// ItemTypeInfo through DestroyWeaponComponents(false), and its animation is reset and
			// tilted by the hit object's tag.
			gameObject.AddComponent<PickupItem>();
			gameObject.AddComponent<WalkByPickupItem>();
			
			_HasLanded = true;
			
			StopTomahawkAnimation(collision.gameObject.tag);

			DestroyWeaponComponents(false);
		}
	
		// DestroyWeaponComponents only queues destruction of this component, so this still runs;
		// it is skipped once the weapon has left the area.
		if(!_leftArea)
		{
			ResetCameraAndShowThrowDistance();
		}
	}
	
	/// <summary>
	/// OnCollisionEnter passes the hit object's tag here, not its name.
	/// </summary>
	public void StopTomahawkAnimation(string hitObjectName = "")
	{
		if( this.animation != null )
		{
			// Every state is rewound to time 0 and sampled, so the pose is the first frame before
			// stopping.
			foreach( AnimationState aState in this.animation )
			{
				aState.time = 0.0f;
			}
			this.animation.Sample();
			this.animation.Stop();
			
			foreach( Transform aChild in this.transform )
			{
				// Only a child named Object whose x rotation is exactly 0 is tilted, so the later
				// call from DestroyWeaponComponents leaves it alone; the tilt is 130 to 150
				// degrees, or 170 to 190 on LevelGround.
				if(aChild.name == "Object" && aChild.localEulerAngles.x == 0.0f)
				{
					float randomRotationValue = 140.0f;
					if(hitObjectName == "LevelGround")
					{
						randomRotationValue = 180.0f;
					}
					
					aChild.localEulerAngles = new Vector3( aChild.localEulerAngles.x+Random.Range( randomRotationValue-10.0f, randomRotationValue+10.0f), aChild.localEulerAngles.y, aChild.localEulerAngles.z );
				}
			}
		}
	}
	
	public void ResetCameraAndShowThrowDistance()
	{
		// Straight-line distance from the launch point, truncated by the int cast, so 23.7 units
		// is reported as 23.
		float aThrowDistance = Vector3.Distance(_throwStartPosition, transform.position);
		
		StateManager.CurrentPlayerCharacter.Camera.GetComponent<CameraController>().setThrowCameraTarget(null, 0);
		REFACTOR_LEGACY_TODO.SetThrowDistance((int)aThrowDistance);
	}
	
	public void WeaponLeftArea()
	{
		// Runs once per weapon.
		if(!_leftArea)
		{
			StateManager.CurrentPlayerCharacter.Camera.GetComponent<CameraController>().setReleaseCameraTarget();
			_leftArea = true;
		}
	}

	/// <summary>
	/// With HasHitNPC true the collider and ItemTypeInfo are also removed, while false keeps them.
	/// A WeaponNPCColliderOnOffSwitcher is needed on this object or a child.
	/// </summary>
	public void DestroyWeaponComponents(bool HasHitNPC = true)
	{
		Destroy(rigidbody);
		
		if (HasHitNPC)
		{
			Destroy(collider);
			Destroy(GetComponent<Evolution.IndianHunter.World.ItemTypeInfo>());
		}
		
		StopTomahawkAnimation();
		
		WeaponNPCColliderOnOffSwitcher aComponent = GetComponentInChildren<WeaponNPCColliderOnOffSwitcher>();
		aComponent.ResetAndDestroy();
		
		Destroy(this);
		Destroy(renderer);
	}
}
