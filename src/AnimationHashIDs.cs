/*
 * Caches Animator hash IDs as static integers so callers set parameters and compare states without
 * hashing strings at runtime. State entries hash layer-qualified paths such as "Base Layer.Die".
 * Parameter entries hash bare names, for Animator's SetBool, SetFloat, SetTrigger and SetInteger.
 * Each string must match the controller exactly; a renamed state or parameter yields a different
 * hash and no error.
 */
using UnityEngine;

public class AnimationHashIDs
{
	/// <summary>
	/// Base Layer states; the part before the dot is the layer name, so moving a state to another
	/// layer changes its hash.
	/// </summary>
	public static readonly int DyingState = Animator.StringToHash ( "Base Layer.Die" );
	public static readonly int LocomotionState = Animator.StringToHash ( "Base Layer.Locomotion" );
	public static readonly int IdleState = Animator.StringToHash ( "Base Layer.Idles" );
	public static readonly int JumpState = Animator.StringToHash ( "Base Layer.Jump" );

	/// <summary>
	/// Each weapon has an aim state and a release state on its own layer, named after the weapon.
	/// </summary>
	public static readonly int TomahawkAimState = Animator.StringToHash("Tomahawk.TomahawkAim");
	public static readonly int TomahawkThrowState = Animator.StringToHash("Tomahawk.TomahawkThrow");

	public static readonly int SpearAimState = Animator.StringToHash("Spear.SpearAimState");
	public static readonly int SpearThrowState = Animator.StringToHash("Spear.SpearThrow");

	public static readonly int BowAimState = Animator.StringToHash("Bow.BowAim");
	public static readonly int BowFireState = Animator.StringToHash("Bow.BowShoot");

	public static readonly int RidingIdleState = Animator.StringToHash("Riding.Idle");

	// PARAMETRS
	public static readonly int FireBool = Animator.StringToHash("Fire");
	/// <summary>
	/// Bool parameters start here; they hold their value until set again.
	/// </summary>
	public static readonly int JumpBool = Animator.StringToHash("Jump");
	public static readonly int TomahawkEquippedBool = Animator.StringToHash("TomahawkEquipped");
	public static readonly int SpearEquippedBool    = Animator.StringToHash("SpearEquipped");
	public static readonly int BowEquippedBool 		= Animator.StringToHash("BowEquipped");
	public static readonly int IsRidingBool    		= Animator.StringToHash("IsRiding");
	public static readonly int WalkBackwardsBool    = Animator.StringToHash("WalkBackwards");

	/// <summary>
	/// Float parameters, for values that blend continuously rather than switch.
	/// </summary>
	public static readonly int SpeedFloat = Animator.StringToHash("Speed");
	public static readonly int SneakFloat = Animator.StringToHash("Sneak");
	public static readonly int DirectionFloat = Animator.StringToHash("Direction");

	/// <summary>
	/// Triggers reset themselves once the controller consumes them, so each set fires one
	/// transition.
	/// </summary>
	public static readonly int MountLeftTrigger = Animator.StringToHash("MountLeft");
	public static readonly int MountRightTrigger = Animator.StringToHash("MountRight");
	public static readonly int ForceMountTrigger = Animator.StringToHash("ForceMount");

	/// <summary>
	/// Greeting, win and defeat each come in three variants, A to C, which a caller can choose
	/// between.
	/// </summary>
	public static readonly int GreetingATrigger = Animator.StringToHash("GreetingA");
	public static readonly int GreetingBTrigger = Animator.StringToHash("GreetingB");
	public static readonly int GreetingCTrigger = Animator.StringToHash("GreetingC");
	
	public static readonly int WinATrigger      = Animator.StringToHash("WinA");
	public static readonly int WinBTrigger      = Animator.StringToHash("WinB");
	public static readonly int WinCTrigger      = Animator.StringToHash("WinC");
	
	public static readonly int DefeatATrigger   = Animator.StringToHash("DefeatA");
	public static readonly int DefeatBTrigger   = Animator.StringToHash("DefeatB");
	public static readonly int DefeatCTrigger   = Animator.StringToHash("DefeatC");

	// HORSE
	public static readonly int CharMountState = Animator.StringToHash("Horse.CharMount");
	/// <summary>
	/// Horse states live on a layer named "Horse", separate from the rider's layers.
	/// </summary>
	public static readonly int HorseIdleAState = Animator.StringToHash("Horse.IdleA");
	public static readonly int HorseIdleBState = Animator.StringToHash("Horse.IdleB");
	public static readonly int HorseLocoState = Animator.StringToHash("Horse.Locomotion");
	/// <summary>
	/// Horse parameters are bare names like the rider's, so they are set on the horse's own
	/// Animator.
	/// </summary>
	public static readonly int HorseIsDeadBool = Animator.StringToHash("IsDead");
	public static readonly int HorseIsBeingMountedBool = Animator.StringToHash("IsBeingMounted");
	/// <summary>
	/// Integer parameter, set with SetInteger to pick which idle the horse plays.
	/// </summary>
	public static readonly int HorseIdleVariationInt = Animator.StringToHash("IdleVariation");
}
