/*
 * Drives a thrown item as a physics body. Start launches it forward at _Speed, sets up a sideways
 * wind push and enables its trail. FixedUpdate keeps it facing along its velocity and adds the
 * wind every step until it lands. Subclasses set _Speed and _WindEffectStrength in Awake, which
 * Unity runs before Start reads them. The first qualifying collision spawns an impact emitter and
 * a target-area marker, then removes the physics and destroys the object once its trail has faded.
 */
using UnityEngine;

using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Character.Player;

namespace Evolution.IndianHunter
{
	namespace World
	{
		namespace Weapons
		{
			[RequireComponent(typeof(TrailRenderer))]
			[RequireComponent(typeof(Rigidbody))]
			public class TrailRendererBase : MonoBehaviour
			{
					protected Vector3 _WindEffect = Vector3.zero;
					protected float _WindEffectStrength = 1.5f;
					protected float _Speed = 1.0f;
					protected bool _HasLanded = false;
	
					protected bool _Used = false;
					
					protected Vector3 throwStartPosition;
	
					private int _forbiddenWeaponHitObjectLayer;
	
					void FixedUpdate () 
					{
						if( !_HasLanded )
						{
								// Below a speed of 0.1 the velocity direction is too small to
								// face, so the rotation is left as it is.
								if (rigidbody.velocity.magnitude > 0.1f) {
										this.transform.rotation = Quaternion.LookRotation (rigidbody.velocity);
								}
						}
						if( !_HasLanded )
						{
								// Wind is an impulse on every physics step, so its total effect
								// grows with flight time.
								rigidbody.AddForce (_WindEffect, ForceMode.Impulse);
						}
					}

					// Use this for initialization
					void Start () 
					{
						_forbiddenWeaponHitObjectLayer = LayerMask.NameToLayer("NPCWithColliders");
						float aWindDirection = WindObject.GetWindDirection (this.transform.eulerAngles.y);
						// Only a sideways wind along transform.right acts, scaled by the sine of
						// the wind direction, so a direction of 0 gives no drift.
						_WindEffect = this.transform.right * Mathf.Sin (aWindDirection) * WindObject.GetWindStrength () * _WindEffectStrength;
						// VelocityChange adds _Speed units per second forward regardless of mass.
						rigidbody.AddForce (this.transform.forward * _Speed, ForceMode.VelocityChange);
						GetComponent<TrailRenderer> ().enabled = true;
						
						// Save throw Start Position:
						throwStartPosition = transform.position;
						
						// set level border layer:
						int levelBorderLayer = LayerMask.NameToLayer("LevelBorderMask");
						this.gameObject.layer = levelBorderLayer;
						
						_GroundLayer = LayerMask.NameToLayer("T4MObj");
						_SecondGroundLayer = LayerMask.NameToLayer("Ground");
					}
					
					private int _GroundLayer = -1;
					private int _SecondGroundLayer = -1;
	
					void OnCollisionEnter (Collision collision)
					{
						// Only the first non-player collision counts; a hit on an object with
						// ItemTypeInfo still sets _Used, so that item stops further handling
						// without landing.
						if (!collision.gameObject.GetComponent<PlayerCharacter>() && !_Used) {
							
							_Used = true;
							
							Evolution.IndianHunter.World.ItemTypeInfo aCollideItemType = collision.gameObject.GetComponent<Evolution.IndianHunter.World.ItemTypeInfo>();
							if (aCollideItemType == null)
							{
								Vector3 aContactPoint = collision.contacts[0].point;
								
								float aThrowDistance = Vector3.Distance(throwStartPosition, transform.position);
								
								GameObject aParticleEmitter = Instantiate (IHData.Instance.SmallParticleEmitter, aContactPoint, Quaternion.identity) as GameObject;
								// The emitter grows with throw distance: a 20-unit throw gives a
								// scale of 1 + 20 × 0.15 = 4.
								float anEmitterScale = 1.0f+(aThrowDistance*0.15f);
								aParticleEmitter.transform.localScale = new Vector3 (anEmitterScale, anEmitterScale, anEmitterScale);
								
								if( 	"Level_01_TERRAIN_JORDAN"  != collision.gameObject.name && 
									collision.gameObject.tag != "LevelGround" &&
									collision.gameObject.layer != _GroundLayer &&
									collision.gameObject.layer != _SecondGroundLayer)
								{
									// Off the ground, the emitter is moved 0.12 units out along
									// the contact normal, away from the surface.
									aParticleEmitter.transform.position = collision.contacts[0].point - -0.12f*collision.contacts[0].normal;
								}
								
								// The marker sits above the contact by half the throw distance,
								// e.g. 10 units for a 20-unit throw, and is turned 90 degrees
								// about x.
								GameObject aTargetArea = (GameObject) Instantiate(IHData.Instance.WeaponTargetArea, aContactPoint+new Vector3(0,0.5f *aThrowDistance,0), Quaternion.identity);
								aTargetArea.transform.localEulerAngles = new Vector3 (90, 0, 0); 
								
								_HasLanded = true;
								
								// The object lives on for the trail's time so the trail can fade;
								// the collider, this component and the rigidbody go at once so
								// nothing collides with or moves it.
								Destroy (this.gameObject, this.GetComponent<TrailRenderer> ().time);
								Destroy (this.collider);
								Destroy (this);
								Destroy (this.rigidbody); 
							}
						}
					}
			}
		}
	}
}
