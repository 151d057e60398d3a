/*
 * Drives the player model's legacy Animation component from character events. Awake finds the
 * application's player character and subscribes to its movement-state, character-state and
 * selected-weapon events. Start then sets the layers, blend modes and wrap modes of the jump,
 * weapon and additive lean clips. Movement events cross-fade locomotion clips named after the
 * movement state. Character-state events play a weapon intro and schedule the matching aim clip
 * through a delayed coroutine, which also re-enables that weapon's lean pose. Each frame, Update
 * maps the character's lean angles to the weights of the three lean poses, so the lean follows the
 * aim continuously.
 */
namespace Evolution.IndianHunter.Character.Player
{
    using Evolution.Components.Character;
    using Evolution.Components.Character.Items;
    using Evolution.IndianHunter.Character.Player;
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// An empty menu path keeps this component out of Unity's Add Component menu, so it is only
    /// attached from code or an existing prefab.
    /// </summary>
    [AddComponentMenu("")]
    public class AnimationController : MonoBehaviour
    {
        #region Fields

        private float _walkSpeed = .5f;
        private float _trotSpeed = .75f;
        private float _runSpeed = 1f;

        #endregion

        #region Member Variables

        // reference to the character
        private CharacterBase _Character;
        /// <summary>
        /// Additive lean poses, one per weapon type; each stays null when its clip is missing,
        /// which is why every use below is null-checked.
        /// </summary>
        private AnimationState _SpearLeanforward;
        private AnimationState _BowLeanBack;
        private AnimationState _TomahawkLeanBack;

        private MovementState state;

        #endregion

        #region MonoBehaviour

        // assign global initializations
        void Awake()
        {
            // The cast yields null when the application's player is not a CharacterBase; the
            // component then logs a warning and subscribes to nothing, so none of the handlers
            // below ever run.
            _Character = EvoApplication.PlayerCharacter as CharacterBase;

            // assign model-specific values if character was found
            if (_Character != null)
            {
				// Subscribing in Awake, which Unity calls before Start, means events can arrive
				// before Start has configured the clips.
				_Character.MovementStateChanged += HandleMovementStateChanged;
				_Character.StateChanged += HandleStateChanged;
				_Character.SelectedWeaponChanged += HandleSelectedWeaponChanged;
            }
            else
            {
                Debug.LogWarning("No Character Found in AnimationController");
            }
        }

        // assign animation control and parameters
        void Start()
        {
            //  modes (set per animation clip):
            //  - layer: clip priority, set clip higher than default clip and its weight gets taken
            //  - blendmode: additive = transform added onto clipped animation, blend = transforms animation in percentage
            //  - wrapmode: how to play animation when finished, once, loop or freeze
			ICharacter soloCharacter = _Character as PlayerCharacter;

            // Clip setup runs only when the character is a PlayerCharacter; otherwise every clip
            // keeps its imported settings and the lean fields stay null.
            if (soloCharacter != null)
            {
                // holds the jump animation on its last frame
                if (animation["Jump"] != null)
                {
                    // ClampForever holds the last jump frame until another clip is cross-faded in,
                    // so landing is driven by the next movement event rather than by the clip
                    // ending.
                    animation["Jump"].wrapMode = WrapMode.ClampForever;
                }

                // sets the spear's "lean-forward" pose's priority, blend, and wrap.
                if (this.animation["SpearLeanforward"] != null)
                {
                    // Layer 10 sits above the layer 5 weapon clips and the default layer 0, and
                    // additive blending adds the lean on top of whatever locomotion or aim pose is
                    // playing.
                    _SpearLeanforward = this.animation["SpearLeanforward"];
                    _SpearLeanforward.layer = 10;
                    _SpearLeanforward.blendMode = AnimationBlendMode.Additive;
                    _SpearLeanforward.wrapMode = WrapMode.ClampForever;
                }
                
                // When the walking-combat variant exists and that mode is on, it overwrites the
                // field set just above, so the walk clip wins over the standing one.
                if (this.animation["spear_walk_leanforward"] != null && REFACTOR_LEGACY_TODO.WalkInCombatMode)
                {
                    _SpearLeanforward = this.animation["spear_walk_leanforward"];
                    _SpearLeanforward.layer = 10;
                    _SpearLeanforward.blendMode = AnimationBlendMode.Additive;
                    _SpearLeanforward.wrapMode = WrapMode.ClampForever;
                    // Jumping to the final frame, combined with ClampForever, freezes the pose
                    // there; Update then scales how much of it is added through the weight alone.
                    _SpearLeanforward.normalizedTime = 1;
                }
                else
                {
                    // This branch runs when the clip is missing or the walking-combat mode is off.
                    Debug.Log("Animation spear_walk_leanforward not found");
                }

                // sets the bow's "lean-back" pose's priority, blend, and wrap.
                if (this.animation["BowLeanback"] != null)
                {
                    // Same setup as the spear pose, but this assignment also jumps straight to the
                    // last frame.
                    _BowLeanBack = this.animation["BowLeanback"];
                    _BowLeanBack.layer = 10;
                    _BowLeanBack.blendMode = AnimationBlendMode.Additive;
                    _BowLeanBack.wrapMode = WrapMode.ClampForever;
                    _BowLeanBack.normalizedTime = 1;
                }
                
                if (this.animation["Bow_walk_Leanback"] != null && REFACTOR_LEGACY_TODO.WalkInCombatMode)
                {
                    // Replaces the standing bow lean when walking combat is on, mirroring the
                    // spear case.
                    _BowLeanBack = this.animation["Bow_walk_Leanback"];
                    _BowLeanBack.layer = 10;
                    _BowLeanBack.blendMode = AnimationBlendMode.Additive;
                    _BowLeanBack.wrapMode = WrapMode.ClampForever;
                    _BowLeanBack.normalizedTime = 1;
                }
                else
                {
                    Debug.Log("Animation Bow_walk_Leanback not found");
                }

                // sets the tomahawk's "lean-back" pose's priority, blend, and wrap.
                if (this.animation["TomahawkAim"] != null)
                {
                    // Looping keeps the standing tomahawk aim clip cycling for as long as it stays
                    // active after its intro.
                    this.animation["TomahawkAim"].wrapMode = WrapMode.Loop;
                }

                if (this.animation["TomahawkAimLeanback"] != null)
                {
                    // Additive and clamped on its last frame like the other leans; its weight
                    // comes from TomahawkAngle in Update.
                    _TomahawkLeanBack = this.animation["TomahawkAimLeanback"];
                    _TomahawkLeanBack.layer = 10;
                    _TomahawkLeanBack.blendMode = AnimationBlendMode.Additive;
                    _TomahawkLeanBack.wrapMode = WrapMode.ClampForever;
                    _TomahawkLeanBack.normalizedTime = 1;
                }

                if (this.animation["Tomahawk_walk_AimLeanback"] != null && REFACTOR_LEGACY_TODO.WalkInCombatMode)
                {
                    // The walking variant replaces the standing tomahawk lean when walking combat
                    // is on.
                    _TomahawkLeanBack = this.animation["Tomahawk_walk_AimLeanback"];
                    _TomahawkLeanBack.layer = 10;
                    _TomahawkLeanBack.blendMode = AnimationBlendMode.Additive;
                    _TomahawkLeanBack.wrapMode = WrapMode.ClampForever;
                    _TomahawkLeanBack.normalizedTime = 1;
                }
                else
                {
                    Debug.Log("Animation Tomahawk_walk_AimLeanback not found");
                }

                // In walking-combat mode the weapon intro, aim and throw clips go to layer 5 with
                // normal blending, so they override the layer 0 legs only where they animate, and
                // StartIdleAfterUnmountOrCombatMode can stop them as a group.
                if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
                {
                    if (this.animation["spear_walk_aim"] != null)
                    {
                        animation["spear_walk_aim"].layer = 5;
                        animation["spear_walk_aim"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation spear_walk_aim not found");
                    }

                    if (this.animation["spear_walk_intro"] != null)
                    {
                        animation["spear_walk_intro"].layer = 5;
                        animation["spear_walk_intro"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation spear_walk_intro not found");
                    }

                    if (this.animation["SpearThrow"] != null)
                    {
                        animation["SpearThrow"].layer = 5;
                        animation["SpearThrow"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation SpearThrow not found");
                    }

                    if (this.animation["Bow_walk_Aim"] != null)
                    {
                        animation["Bow_walk_Aim"].layer = 5;
                        animation["Bow_walk_Aim"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation Bow_walk_Aim not found");
                    }

                    if (this.animation["Bow_walk_Intro"] != null)
                    {
                        animation["Bow_walk_Intro"].layer = 5;
                        animation["Bow_walk_Intro"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation Bow_walk_Intro not found");
                    }

                    if (this.animation["BowShoot"] != null)
                    {
                        animation["BowShoot"].layer = 5;
                        animation["BowShoot"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation BowShoot not found");
                    }

                    if (this.animation["Tomahawk_walk_Aim"] != null)
                    {
                        animation["Tomahawk_walk_Aim"].layer = 5;
                        animation["Tomahawk_walk_Aim"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation Tomahawk_walk_Aim not found");
                    }

                    if (this.animation["Tomahawk_walk_Intro"] != null)
                    {
                        animation["Tomahawk_walk_Intro"].layer = 5;
                        animation["Tomahawk_walk_Intro"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation Tomahawk_walk_Intro not found");
                    }

                    if (this.animation["TomahawkThrow"] != null)
                    {
                        animation["TomahawkThrow"].layer = 5;
                        animation["TomahawkThrow"].blendMode = AnimationBlendMode.Blend;
                    }
                    else
                    {
                        Debug.Log("Animation TomahawkThrow not found");
                    }
                }
            }
        }

        //adjusts the lean-forward pose's weight...  
        void Update()
        {
            // Update reads lean angles from PlayerCharacter_LEGACY; for any other character type
            // the weights are left untouched. Weights are written every frame even while a pose is
            // disabled, so a pose shows the current angle as soon as it is re-enabled.
            PlayerCharacter_LEGACY soloCharacter_LEGACY = _Character as PlayerCharacter_LEGACY;
            
            if (soloCharacter_LEGACY != null)
            {
                // assign spear lean forward weight
                if (_SpearLeanforward != null)
                {
                    // The spear lean grows as the angle drops below 45: angle 45 gives 0, 22.5
                    // gives 0.5, 0 gives 1, and any negative angle is clamped to 1.
                    _SpearLeanforward.weight = Mathf.Clamp((45 - soloCharacter_LEGACY.LeanForwardAngle) / 45, 0, 1);
                }

                // assign bow lean back weight
                if (_BowLeanBack != null)
                {
                    // This simplifies to angle / 45: angle 0 gives 0, 22.5 gives 0.5, 45 gives 1,
                    // and 90 would give 2 but is clamped to 1.
                    _BowLeanBack.weight = Mathf.Clamp(1 - (45 - soloCharacter_LEGACY.LeanbackwardAngle) / 45, 0, 1);
                }

                // assign tomahawk lean back weight
                if (_TomahawkLeanBack != null)
                {
                    // This simplifies to angle / 30, so the tomahawk reaches full weight at 30:
                    // angle 15 gives 0.5, and angles below 0 are clamped to 0.
                    _TomahawkLeanBack.weight = Mathf.Clamp(1 - (30 - soloCharacter_LEGACY.TomahawkAngle) / 30, 0, 1);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Picks a locomotion clip for a movement-state change. Normal or riding states are handled
        /// first and always return. Combat maps backward and trot states onto other clips.
        /// CombatShoot only plays the idle-style clip. For any other character state nothing is
        /// played.
        /// </summary>
        void HandleMovementStateChanged(CharacterBase character, MovementState state)
        {
            // handle state change globally, if not in combat

            if (MiscLibrary.PlayerIsNormalOrIsRiding(character.State))
            {
                // Idle uses the clip named after the state plus "A", so Idle plays "IdleA" with a
                // slower 0.4 second fade than the 0.2 second locomotion fades.
                if (state == MovementState.Idle)
                {
                    // idle animation call
                    animation.CrossFade(state.ToString() + "A", 0.4f);
                    return;
                }
                else
                {
                    // prevent main player idle shuffling on invalid animation calls
                    if (this._Character == character)
                    {
                        // if walking towards campfire, play temporary overwrite for search walk
                        if (StateManager.LevelStates.Level == Level.Level_03 || character.Entered)
                        {
                            if (state == MovementState.Walk)
                            {
                                // The search-walk override applies only to this controller's own
                                // character, and only when walking in Level_03 or while Entered is
                                // true; every other movement state falls through to the normal
                                // clip.
                                animation.CrossFade("SearchWalk", 0.2f);
                                return;
                            }
                        }
                    }

                    // apply normal player animations
                    animation[state.ToString()].speed = 1;
                    // A clip named exactly after each non-idle movement state must exist, because
                    // the indexer above is dereferenced without a null check; speed is reset to 1
                    // in case the same clip was last played backwards in combat.
                    animation.CrossFade(state.ToString(), 0.2f);
                    return;
                }
            }

            // handle state change locally, if in combat
            if (character.State == CharacterState.Combat)
            {
                if (state == MovementState.Idle)
                {
                    // idle animation call
                    animation.CrossFade(state.ToString() + "A", 0.4f);
                }
                else
                {
                    // In combat, the clip name starts as the state name and is remapped below for
                    // backward and trot states.
                    string animationName = state.ToString();

                    // if back-walking, do a forward walk backwards
                    if (state == MovementState.WalkBack || state == MovementState.SneakBack)
                    {
                        // send back correct state name for animation
                        if (state == MovementState.WalkBack)
                        {
                            // WalkBack reuses the "Walk" clip and SneakBack reuses "Sneak", so no
                            // separate backward clips are needed.
                            animationName = MovementState.Walk.ToString();
                        }
                        else
                        {
                            animationName = MovementState.Sneak.ToString();
                        }

                        // play animation backwards
                        animation[animationName].speed = 0-1;
                    }
                    else
                    {
                        // Trot has no combat clip of its own, so combat trotting plays "Sneak" at
                        // normal speed.
                        if (animationName == "Trot")
                        {
                            animationName = MovementState.Sneak.ToString();
                        }

                        // play animation normally
                        animation[animationName].speed = 1;
                    }

                    // The cross-fade uses the remapped name, so WalkBack fades into "Walk" running
                    // at speed -1.
                    animation.CrossFade(animationName, 0.2f);
                }
            }

            // handle state change at shooting arrows
            if (character.State == CharacterState.CombatShoot)
            {
                // idle animation call
                animation.CrossFade(state.ToString() + "A", 0.4f);
            }
        }

        /// <summary>
        /// A weapon change only matters in combat, where the intro, aim and lean pose depend on the
        /// weapon; outside combat the next state change picks the weapon up.
        /// </summary>
        void HandleSelectedWeaponChanged(ItemInfo weapon)
        {
            // switch animation state for weapon selection in combat mode
            if (_Character.State == CharacterState.Combat)
            {
                // Re-running the combat branch restarts the intro for the new weapon and cancels
                // any aim still scheduled for the old one.
                HandleStateChanged(_Character, _Character.State);   
            }
        }

        /// <summary>
        /// Reacts to character-state changes. Entering Combat plays the selected weapon's intro,
        /// disables the other weapons' lean poses and schedules the aim clip. Normal or riding
        /// returns to idle. CombatShoot plays the weapon's throw or shot. The casts require the
        /// character to be a PlayerCharacter_LEGACY, or the flag writes fail.
        /// </summary>
        void HandleStateChanged(CharacterBase character, CharacterState state)
        {
            // reset the lean flags on each state change
            (_Character as PlayerCharacter_LEGACY).LeanSpearInThrow = false;
            (_Character as PlayerCharacter_LEGACY).LeanTomahawkInThrow = false;
            (_Character as PlayerCharacter_LEGACY).LeanBowInThrow = false;


            // SelectedWeapon must be set whenever Combat is entered, since its classification is
            // read without a null check; a classification other than spear, tomahawk or bow plays
            // no intro and leaves all three lean flags false.
            if (state == CharacterState.Combat)
            {
                // drop pending aim cross-fades of a previously selected weapon
                base.StopAllCoroutines();

                // With a 1.2 second intro, the aim cross-fade starts after 0.9 seconds and
                // finishes at 1.1, overlapping the intro's tail; if the character has left Combat
                // by then, the lambda returns false, so neither the aim nor the spear lean is
                // started.
                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Spear)
                {
                    (_Character as PlayerCharacter_LEGACY).LeanSpearInThrow = true;
                    if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
                    {
                        animation.CrossFade("spear_walk_intro", 0.3f, PlayMode.StopSameLayer);

                        //disable peform Tomahawk and Bow aim animations
                        if (_BowLeanBack != null)
                        {
                            _BowLeanBack.enabled = false;
                        }

                        if (_TomahawkLeanBack != null)
                        {
                            _TomahawkLeanBack.enabled = false;
                        }

                        // The spear lean is enabled only in the completion action, so it is added
                        // only once the aim clip is fading in, not during the intro.
                        base.StartCoroutine(StartAnimation("spear_walk_aim",
                                                   animation["spear_walk_intro"].length - .3f,
                                                   .2f,
                                                   () => character.State == CharacterState.Combat,
                                                   () =>
                                                   {
                                                       if (_SpearLeanforward != null)
                                                       {
                                                           _SpearLeanforward.enabled = true;
                                                       }
                                                   }));
                    }
                    else
                    {
                        animation.CrossFade("SpearIntro", 0.3f, PlayMode.StopSameLayer);

                        //disable peform Tomahawk and Bow aim animations
                        if (_BowLeanBack != null)
                        {
                            _BowLeanBack.enabled = false;
                        }

                        if (_TomahawkLeanBack != null)
                        {
                            _TomahawkLeanBack.enabled = false;
                        }

                        // The standing-combat path uses the non-walk intro and aim clips, whose
                        // layers Start leaves at their imported values.
                        base.StartCoroutine(StartAnimation("SpearAim",
                                                       animation["SpearIntro"].length - .3f,
                                                       .2f,
                                                       () => character.State == CharacterState.Combat,
                                                       () =>
                                                       {
                                                           if (_SpearLeanforward != null)
                                                           {
                                                               _SpearLeanforward.enabled = true;
                                                           }
                                                       }));
                    }
                }

                // The tomahawk follows the spear's pattern but disables the bow and spear leans
                // and enables its own once the aim begins.
                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Tomahawk)
                {
                    (_Character as PlayerCharacter_LEGACY).LeanTomahawkInThrow = true;

                    if (REFACTOR_LEGACY_TODO.WalkInCombatMode)
                    {
                        animation.CrossFade("Tomahawk_walk_Intro", 0.3f);

                        //disable peform Spear and Bow aim animations
                        if (_BowLeanBack != null)
                        {
                            _BowLeanBack.enabled = false;
                        }

                        if (_SpearLeanforward != null)
                        {
                            _SpearLeanforward.enabled = false;
                        }

                        // The aim clip is scheduled 0.3 seconds before the walking intro ends and
                        // cross-fades in over 0.2 seconds, if the character is still in Combat.
                        base.StartCoroutine(StartAnimation("Tomahawk_walk_Aim",
                                                       animation["Tomahawk_walk_Intro"].length - .3f,
                                                       .2f,
                                                       () => character.State == CharacterState.Combat,
                                                       () =>
                                                       {
                                                           if (_TomahawkLeanBack != null)
                                                           {
                                                               _TomahawkLeanBack.enabled = true;
                                                           }
                                                       }));
                    }
                    else
                    {
                        animation.CrossFade("TomahawkIntro", 0.3f);

                        //disable peform Spear and Bow aim animations
                        if (_BowLeanBack != null)
                        {
                            _BowLeanBack.enabled = false;
                        }

                        if (_SpearLeanforward != null)
                        {
                            _SpearLeanforward.enabled = false;
                        }

                        // Here TomahawkAim, which Start set to loop, takes over after the intro.
                        base.StartCoroutine(StartAnimation("TomahawkAim",
                                                       animation["TomahawkIntro"].length - .3f,
                                                       .2f,
                                                       () => character.State == CharacterState.Combat,
                                                       () =>
                                                       {
                                                           if (_TomahawkLeanBack != null)
                                                           {
                                                               _TomahawkLeanBack.enabled = true;
                                                           }
                                                       }));
                    }
                }


                // The bow path also restarts the bow item's own "Intro" clip so the weapon model
                // animates together with the character.
                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Bow)
                {
                    (_Character as PlayerCharacter_LEGACY).LeanBowInThrow = true;

					// In walking combat the bow waits until 0.05 seconds before the intro ends and
					// switches with no blend: for a 1.0 second intro the aim starts at 0.95
					// seconds.
					if(REFACTOR_LEGACY_TODO.WalkInCombatMode)
                    {
                        animation.CrossFade("Bow_walk_Intro", 0.3f);

                        // disable peform Spear and Tomahawk aim animations
                        if (_SpearLeanforward != null)
                        {
                            _SpearLeanforward.enabled = false;
                        }

                        //disable peform Spear and Tomahawk aim animations
                        if (_TomahawkLeanBack != null)
                        {
                            _TomahawkLeanBack.enabled = false;
                        }

                        // perform Bow intro
                        if (character.BowItemLeftHand != null)
                        {
                            // Resetting time to 0 before Play restarts the bow clip from its first
                            // frame even if it was already playing.
                            character.BowItemLeftHand.animation["Intro"].time = 0;
                            character.BowItemLeftHand.animation.Play("Intro");
                        }

                        base.StartCoroutine(StartAnimation("Bow_walk_Aim",
                            animation["Bow_walk_Intro"].length-.05f,   //HACK: force special case time to prevent weapon dismount from animation issues
                            0.0f,
                                                       () => character.State == CharacterState.Combat,
                                                       () =>
                                                       {
                                                           if (_BowLeanBack != null)
                                                           {
                                                               _BowLeanBack.enabled = true;
                                                           }
                                                       }));
                    }
                    else
                    {
                        animation.CrossFade("BowIntro", 0.3f);

                        // disable peform Spear and Tomahawk aim animations
                        if (_SpearLeanforward != null)
                        {
                            _SpearLeanforward.enabled = false;
                        }

                        //disable peform Spear and Tomahawk aim animations
                        if (_TomahawkLeanBack != null)
                        {
                            _TomahawkLeanBack.enabled = false;
                        }

                        // perform Bow intro
                        if (character.BowItemLeftHand != null)
                        {
                            character.BowItemLeftHand.animation["Intro"].time = 0;
                            character.BowItemLeftHand.animation.Play("Intro");
                        }

                        // The standing bow uses the same 0.3 second lead and 0.2 second blend as
                        // the spear and tomahawk.
                        base.StartCoroutine(StartAnimation("BowAim",
                                                       animation["BowIntro"].length - .3f,
                                                       .2f,
                                                       () => character.State == CharacterState.Combat,
                                                       () =>
                                                       {
                                                           if (_BowLeanBack != null)
                                                           {
                                                               _BowLeanBack.enabled = true;
                                                           }
                                                       }));
                    }
                }
            }
            else if (MiscLibrary.PlayerIsNormalOrIsRiding(state))
            {
                // Leaving combat or dismounting into a normal or riding state resets the model to
                // idle and disables all lean poses.
                StartIdleAfterUnmountOrCombatMode();
            }
            else if (state == CharacterState.CombatShoot)
            {
                // shoot animation
                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Spear)
                {
                    // ClampForever holds the throw's last frame until the next state change
                    // cross-fades something else in.
                    animation.CrossFade("SpearThrow", 0.1f, PlayMode.StopSameLayer);
                    animation["SpearThrow"].wrapMode = WrapMode.ClampForever;
                }

                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Tomahawk)
                {
                    animation.CrossFade("TomahawkThrow", 0.1f, PlayMode.StopSameLayer);
                    animation["TomahawkThrow"].wrapMode = WrapMode.ClampForever;
                }

                if (character.SelectedWeapon.Classification == WeaponInfo.WeaponClassification.Bow)
                {
                    animation.CrossFade("BowShoot", 0.1f, PlayMode.StopSameLayer);
                    animation["BowShoot"].wrapMode = WrapMode.ClampForever;

                    // Playing, sampling and then stopping "Intro" at time 0 applies its first
                    // frame to the bow model at once and leaves it posed there, unlike the combat
                    // intro, where the clip keeps running.
                    if (character.BowItemLeftHand != null)
                    {
                        character.BowItemLeftHand.animation["Intro"].time = 0;
                        character.BowItemLeftHand.animation.Play("Intro");
                        character.BowItemLeftHand.animation.Sample();
                        character.BowItemLeftHand.animation.Stop();
                    }


                }
            }
        }

        #endregion

        #region AnimationController

        public void SetCharacterRiding()
        {
        }

        public void SetCharacterWalking()
        {
        }

        /// <summary>
        /// Moving IdleA to layer 5 for the cross-fade lets StopSameLayer fade out the layer 5
        /// weapon intro, aim and throw clips that Start placed there. Its original layer is then
        /// restored, so later idle calls behave as before. The "IdleA" clip must exist, since its
        /// layer is read without a null check.
        /// </summary>
        public void StartIdleAfterUnmountOrCombatMode()
        {
            // set idle layer over ANY animation running at that time
            int playlevel = animation["IdleA"].layer;
            animation["IdleA"].layer = 5;
            animation.CrossFade("IdleA", 0.4f, PlayMode.StopSameLayer);

            //set all Player released animation to false
            if (_SpearLeanforward != null) 
            {
                _SpearLeanforward.enabled = false;
            }

            if (_BowLeanBack != null)
            {
                _BowLeanBack.enabled = false;
            }

            if (_TomahawkLeanBack != null)
            {
                _TomahawkLeanBack.enabled = false;
            }

            // restore the idle animation's original layer
            animation["IdleA"].layer = playlevel;
        }

        #endregion


        #region Utility

        /// <summary>
        /// Waits waitTime seconds, then cross-fades to animationName over blendTime and runs
        /// completeAction, but only when condition is given and still returns true. With a null
        /// condition nothing is played, so every caller passes one. Coroutines still waiting are
        /// cancelled by StopAllCoroutines when Combat is entered again.
        /// </summary>
        IEnumerator StartAnimation(
            string animationName, 
            float waitTime, 
            float blendTime,
            Func<bool> condition = null,
            Action completeAction = null)
        {
            // The wait is in scaled game time, so pausing through Time.timeScale also delays the
            // aim cross-fade.
            yield return new WaitForSeconds(waitTime);
            if (condition != null && condition() == true)
            {
                animation.CrossFade(animationName, blendTime);

                if (completeAction != null)
                {
                    completeAction();
                }
            }
        }

        #endregion
    }
}
