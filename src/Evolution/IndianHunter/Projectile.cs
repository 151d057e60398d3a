/*
 * Flies a projectile along a computed path instead of through physics. Init builds a PROJECTILE
 * parent at the PointOfImpact child and puts this object under it. Each FixedUpdate moves that
 * parent by flight time, then raycasts the segment from the previous position to find hits. NPC
 * body-part hits are handed to BodyPartHitDetector_new. Other hits stick the projectile into the
 * collider and make it a pickup, while leaving the level or flying too long ends the flight as a
 * miss.
 */
using System;
using UnityEngine;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
	namespace World
	{
		namespace Weapons
		{
			public class Projectile : MonoBehaviour
			{
				/// <summary>
				/// Seconds of flight time, as counted by UpdateFlightTime, after which FixedUpdate
				/// ends the flight as a miss.
				/// </summary>
				private const float MAX_FLIGHT_TIME = 10;
				/// <summary>
				/// Multiplies Time.deltaTime in the rotation Slerp, so with a 0.02 step the arrow
				/// turns 10% of the way toward its travel direction per step.
				/// </summary>
				private const float TRAJECTORY_SMOOTH = 5;
				
				/// <summary>
				/// Static, so a subscriber hears about the hits of every projectile; it is invoked
				/// with null when a flight ends without a hit.
				/// </summary>
				private static Action<GameObject> _onCollision;
				public static event Action<GameObject> OnCollision
				{
					add
					{
						_onCollision += value;
					}
					remove
					{
						_onCollision -= value;
					}
				}

				
				private Evolution.World.ITargetable _target;
				private Vector3 _startPosition;
				private Vector3 _initialVelocity;
				/// <summary>
				/// Kept in the target's local space and turned into a world point with the target's
				/// TransformPoint each time it is used, so the aim follows a moving target.
				/// </summary>
				private Vector3 _destination;
				private float _flightDuration;
				private float _curFlightTime;
				/// <summary>
				/// Set on the first hit; it stops UpdateTrajectory from moving the projectile and
				/// makes OnProjectileCollision ignore later hits.
				/// </summary>
				private bool _hasCollidedWithObject;
				private Transform _pointOfImpact;
				private Quaternion _toRotation;
				/// <summary>
				/// The PROJECTILE parent created in Init is the object that actually moves, and
				/// this object rides along as its child until a hit reparents it.
				/// </summary>
				private GameObject _projectile;
				private Quaternion _orientation;
				/// <summary>
				/// Random deviation used only for misses (Hitzone NONE).
				/// </summary>
				private Vector3 _force;
				private int _layer = LayerMask.GetMask("T4MObj", "NPCBodyPart", "Obstacle");
				private int _npcLayer = LayerMask.NameToLayer("NPCBodyPart");
				/// <summary>
				/// Parent position at the start of the current step; both the raycast and the
				/// rotation on impact measure from it.
				/// </summary>
				private Vector3 _prevPosition;

				
				public Evolution.World.Hitzone Hitzone { get; private set; }

				/// <summary>
				/// Point of impact.
				/// When projectile has collided with something the projectile will be
				/// set to be a child of this transform
				/// </summary>
				public Transform PointOfImpact
				{
						get {
							return _pointOfImpact;
						}
						set {
								_pointOfImpact = value;
						}
				}
				
			/* ~~ Unity callbacks ~~ **/
				private void Awake()
				{
					_layer = LayerMask.GetMask("T4MObj", "NPCBodyPart", "Obstacle");
					_npcLayer = LayerMask.NameToLayer("NPCBodyPart");
				}

				/// <summary>
				/// Movement must come before the collision check, because UpdateTrajectory stores
				/// _prevPosition and the raycast covers only the segment from there to the new
				/// position.
				/// </summary>
				private void FixedUpdate()
				{
					UpdateTrajectory();
					CheckForCollisions();
	
					// Leaving bounds or running out of time both count as a miss: subscribers get
					// null, and this object is destroyed together with its parent.
					if(HasLeftLevel() || HasExceededMaxFlightTime())
					{
						if(_onCollision != null)
						{
							_onCollision(null);
						}
						
						DestroyThis();
					}
				}
				
				private void CheckForCollisions()
				{
					RaycastHit hit;
					Vector3 moveDir = _projectile.transform.position-_prevPosition;
					
					Debug.DrawRay(_prevPosition, moveDir.normalized*moveDir.magnitude, Color.green);
					
					// A ray as long as this step's movement finds the first collider on the masked
					// layers that the projectile crossed during the step.
					if(Physics.Raycast(_prevPosition
					                   , moveDir.normalized
					                   , out hit
					                   , moveDir.magnitude
					                   , _layer))
					{
						OnProjectileCollision(hit.collider, hit.point);
					}
				}
				
				private void OnProjectileCollision(Collider collider, Vector3 hitpoint)
				{
					//HACK: OnProjectileCollision will be invoked multiple times
					// before this objects gets destroyed. 
					if(_hasCollidedWithObject)
						return;

					_hasCollidedWithObject = true;
					
					GameObject hitObject = collider.gameObject;
					
					// NPC body parts are recognised only by layer; the part's
					// BodyPartHitDetector_new receives this projectile object, and nothing else is
					// done here.
					if(WasNPC(hitObject))
					{
						// Without the detector the hit is still marked as handled, so the
						// projectile simply stops where it is.
						if ( !collider.GetComponent<BodyPartHitDetector_new>()) 
						{
							UnityEngine.Debug.LogWarning("No BodyPartHitDetector found..");
							return;
						}

						collider.GetComponent<BodyPartHitDetector_new>().Hit(gameObject);
					}
					else
					{
						HandleNonNPCCollisions(collider, hitpoint);		
					}
				}
				
				private void HandleNonNPCCollisions(Collider collider, Vector3 hitpoint)
				{
					// Subscribers are told before the projectile is moved or cleaned up.
					if(_onCollision != null)
					{
						_onCollision(collider.gameObject);
					}
					
					StopAnimation();
					PlayAudio();
					AddPickupComponents();
					
					// Snaps the parent to the exact ray hit and faces it along the last step, from
					// _prevPosition to the hit point.
					_projectile.transform.position = hitpoint;
					
					Quaternion rotation = Quaternion.LookRotation( (_projectile.transform.position-_prevPosition).normalized );
					_projectile.transform.rotation = rotation;

					
					// Reparenting must happen before CleanUp destroys the PROJECTILE parent, or
					// this object would be destroyed with it; it also makes the stuck projectile
					// move with what it hit.
					transform.parent = collider.gameObject.transform;
					
					CleanUp();
				}
				
				private bool WasNPC(GameObject hitObject)
				{
					if(hitObject.layer == _npcLayer)
					{
						return true;
					}
					
					UnityEngine.Debug.Log("Projectile::WasNPC() Was not npc. Layer is: "+LayerMask.LayerToName(hitObject.layer));
					return false;
				}

				/// <summary>
				/// With a null part this does nothing; otherwise it sticks the projectile at the
				/// part's origin, parents it to the part, removes its collider and ends the flight
				/// without adding pickup components.
				/// </summary>
				public void OnNPCHit(GameObject bodyPart = null)
				{
					UnityEngine.Debug.Log("<color=red>Hit body part: " + bodyPart + "</color>");
					if(bodyPart == null)
						return;

					if(_onCollision != null)
					{
						_onCollision(bodyPart);
					}

					_projectile.transform.position = bodyPart.transform.position;
					
					Quaternion rotation = Quaternion.LookRotation( (_projectile.transform.position-_prevPosition).normalized );
					_projectile.transform.rotation = rotation;
					
					transform.parent = bodyPart.transform;
					
					if(collider != null)
					{
						Destroy(collider);
					}

					StopAnimation();
					PlayAudio();
					
					CleanUp();
				}
				
			  /* ~~ Public API ~~ **/
				public void Init(Vector3 destination, 
				                 Vector3 startPosition, 
				                 float flightDuration, 
				                 Evolution.World.ITargetable target, 
				                 Evolution.World.Hitzone hitzone)
				{
					// Must run once before the first FixedUpdate, which relies on _projectile and
					// _target; it needs a child named PointOfImpact, and destination is given in
					// the target's local space.
					gameObject.layer = LayerMask.NameToLayer("Projectile");
					
					_pointOfImpact = transform.FindChild("PointOfImpact");

					// Flight is measured from the PointOfImpact child's position, not from this
					// object's own origin.
					_projectile = new GameObject("PROJECTILE");
					_projectile.transform.position = _pointOfImpact.transform.position;
					_projectile.transform.rotation = _pointOfImpact.rotation;
					
					transform.parent = _projectile.transform;
					_startPosition = _projectile.transform.position;
					_prevPosition = _startPosition;
					
					_destination = destination;
					_initialVelocity = Evolution.World.PhysicsHelper.FindInitialVelocity(_startPosition, target.Transform.TransformPoint(destination), flightDuration);
					
					_flightDuration = flightDuration;
					_hasCollidedWithObject = false;
					_curFlightTime = 0;
					
					Vector3 fromToRotation = (destination - startPosition).normalized;
					_toRotation = Quaternion.FromToRotation(_projectile.transform.forward, fromToRotation);
					_target = target;
					
					Hitzone = hitzone;
					
					// A miss gets random deviation: forceX comes from -5..-3 or 3..5 with even
					// odds, and forceY is an integer from -5 to 0 because integer Random.Range
					// excludes its upper bound. For example, picks of -4.2 and -2 give _force
					// (-4.2, -2, 0), which is used with _orientation facing the destination.
					if(hitzone == Evolution.World.Hitzone.NONE)
					{
						_orientation = Quaternion.LookRotation( (_target.Transform.TransformPoint(_destination)-_startPosition).normalized );
						float forceX = UnityEngine.Random.Range(-5.0f, -3.0f);
						float forceX2 = UnityEngine.Random.Range(3.0f, 5.0f);
						float forceX0 = (UnityEngine.Random.Range(0, 2)) == 0 ? forceX : forceX2;
						int forceY = UnityEngine.Random.Range(-5, 1);
						_force = new Vector3(forceX0, forceY, 0);
					}
					
					if(animation != null)
					{
						animation.Play();
					}
					
					GetComponent<TrailRenderer>().enabled = true;
					
					// The body is made kinematic and the collider a trigger so physics does not
					// push the projectile; its path comes from UpdateTrajectory and its hits from
					// the raycast.
					if(rigidbody == null)
					{
						this.gameObject.AddComponent<Rigidbody>();
					}
					
					rigidbody.isKinematic = true;
					rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					collider.isTrigger = true;
					
					WeaponNPCColliderOnOffSwitcher anWeaponNPCCollider = GetComponentInChildren<WeaponNPCColliderOnOffSwitcher>();
					
					if(anWeaponNPCCollider != null)
					{
						Destroy( anWeaponNPCCollider.gameObject );
					}
				}
				
			/* ~~ Private methods ~~ **/
				private bool HasExceededMaxFlightTime()
				{
					return _curFlightTime > MAX_FLIGHT_TIME;
				}

				private void UpdateTrajectory()
				{
					// After a hit, the projectile stays where the hit left it.
					if(_hasCollidedWithObject)return;

					_prevPosition = _projectile.transform.position;
					UpdateFlightTime();
					
					// Aimed shots recompute the initial velocity every step from the target's
					// current transform, so the path follows a moving target; misses keep the
					// velocity set in Init.
					if(Hitzone != Evolution.World.Hitzone.NONE)
					{
						_initialVelocity = Evolution.World.PhysicsHelper.FindInitialVelocity(_startPosition, _target.Transform.TransformPoint(_destination), _flightDuration);
						_projectile.transform.position = Evolution.World.PhysicsHelper.FindPositionAtTime(_curFlightTime, _startPosition, _initialVelocity);
					}
					else
					{
						_projectile.transform.position = Evolution.World.PhysicsHelper.FindPositionAtTimeWithForce(_curFlightTime, _startPosition, _initialVelocity, _force, _orientation);
					}
					
					Vector3 rela = _projectile.transform.position - _prevPosition;

					Quaternion rotation = Quaternion.LookRotation(rela);
					// Slerp turns the nose gradually toward this step's direction, so it follows
					// the arc instead of snapping.
					_projectile.transform.rotation = Quaternion.Slerp(_projectile.transform.rotation, rotation, Time.deltaTime * TRAJECTORY_SMOOTH);
				}
				
				private void UpdateFlightTime()
				{
					// With a 0.02 step and timeScale 1, each call adds 0.02, so MAX_FLIGHT_TIME is
					// passed after about 500 steps.
					_curFlightTime += (Time.deltaTime * Time.timeScale);	
				}
				
				private void PlayAudio()
				{
					if(audio == null)
						return;
					
					// Volume varies from 0.7 to 1.0 of the effects volume and pitch from 0.8 to
					// 1.2, so repeated impacts vary.
					audio.volume = UnityEngine.Random.Range(0.7f, 1.0f)*StateManager.EffectsVolume;
					audio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
					audio.Play();
				}
				
				/// <summary>
				/// Destroys the PROJECTILE parent, the Renderer and Rigidbody, and this component,
				/// which stops FixedUpdate; the projectile object stays wherever it was reparented.
				/// </summary>
				private void CleanUp()
				{
					Destroy(_projectile.gameObject);
					Destroy(renderer);
					Destroy(rigidbody);
					Destroy(this);
				}
				
				/// <summary>
				/// Lets the stuck projectile be collected after a non-NPC hit.
				/// </summary>
				private void AddPickupComponents()
				{
					gameObject.AddComponent<PickupItem>();
					gameObject.AddComponent<WalkByPickupItem>();
				}
				
				private void StopAnimation()
				{
						// Check for Componenets which would get disabled otherwise:
						var aChildren = transform.GetComponentsInChildren(typeof(Animation));
					
						// Process animation
						if( animation != null )
						{
							foreach( var aComp in aChildren )
							{
								var anAnimation = aComp as Animation;
								if (anAnimation != null)
								{
									animation.Stop();
									animation.Rewind();
								}
							}
						}
				}
	
				private bool HasLeftLevel()
				{
					// True when any coordinate exceeds 2000 in magnitude, e.g. x = -2000.5; this
					// object's position follows the parent while in flight.
					return Mathf.Abs(transform.position.y) > 2000 || Mathf.Abs(transform.position.x) > 2000 || Mathf.Abs(transform.position.z) > 2000;
				}
				
				/// <summary>
				/// Destroys this instance.
				/// To avoid having whole arrow objects left destroy the gameobject this script is attached
				/// to & destroy the Hierarchy parent
				/// </summary>
				private void DestroyThis()
				{
						// Both objects are destroyed, since only a hit separates this object from
						// the PROJECTILE parent.
						Destroy(gameObject);
						if(_projectile != null)
						{
								Destroy(_projectile);
						}
				}
		}
		}
	}
}
