/*
 * Drives the NPC's legacy Animation component from its NpcCharacter's events. Movement changes
 * fade to a clip named after the movement state or to a random idle, and state changes pick the
 * combat, throw, death and injury clips. Idle clips are collected by name once the animation
 * component exists; Update retries each frame until then, and after that the call does nothing.
 * The public coroutines only return enumerators, so other behaviours must run them with
 * StartCoroutine to play a clip after a delay and then run a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Evolution.IndianHunter.Character.NPC {
    [AddComponentMenu("")]
    public class NPCAnimationController : MonoBehaviour {
        /// <summary>
        /// Set to true by the constructor. When true, each random idle starts at a random time
        /// inside its clip.
        /// </summary>
        public bool UseRandomIdleClipPosition { get; set; }
        /// <summary>
        /// Gates only the idle request made on a movement change; PlayAnimation also checks the
        /// NpcCharacter's own AllowAutomaticIdleAnimation.
        /// </summary>
        public bool AllowAutomaticIdleAnimations = true;

        private CharacterBase _Character;
        private AnimationState _SpearLeanforward;

        /// <summary>
        /// Stays null until the animation component is found; _GetRandomIdleAnimationName treats
        /// null and empty alike as having no idle clips.
        /// </summary>
        private List<string> _TheIdleClipNames;

        private bool _IdleClipNamesCollected;
        
        /// <summary>
        /// Setting the default here means it already holds before Awake or any other script reads
        /// it.
        /// </summary>
        public NPCAnimationController() {
            UseRandomIdleClipPosition = true;
        }

        void Awake() {
            // Needs an NpcCharacter on the same object, since both event subscriptions below go
            // through this reference.
            _Character = GetComponent<NpcCharacter>();
            _Character.MovementStateChanged += HandleMovementStateChanged;
            _Character.StateChanged += HandleStateChanged;
        }

        void Update() {
            _CollectIdleClipNames();
        }

        private void _CollectIdleClipNames() {
            // The clip list is built only once, on the first frame where the animation component
            // exists.
            if(!_IdleClipNamesCollected) {
                if(animation != null) {
                    _IdleClipNamesCollected = true;
                    _TheIdleClipNames = new List<string>();

                    // Iterating the Animation component yields one AnimationState per clip. The
                    // "Idle" prefix check is case-sensitive, so "IdleA" is kept and "idleA" is
                    // not.
                    foreach (AnimationState anim in animation) {
                        string cname = anim.name;

                        if (cname.Length > 0 && cname.StartsWith("Idle")) {
                            _TheIdleClipNames.Add(cname);
                        }
                    }
                }
            }
        }

        private string _GetRandomIdleAnimationName() {
            string returnValue = "";

            if(_TheIdleClipNames == null) {
                _CollectIdleClipNames();
            }

            // Without any Idle clips, the result is an empty name.
            if (_TheIdleClipNames != null && _TheIdleClipNames.Count > 0) {
                // The integer Range excludes its upper bound, so with 3 idle clips the index is 0,
                // 1 or 2.
                int randomIndex = Random.Range(0, _TheIdleClipNames.Count);

                returnValue = _TheIdleClipNames.ElementAt(randomIndex);
            }

            return returnValue;
        }

        private void HandleMovementStateChanged(CharacterBase character, MovementState state) {
            // Movement changes are ignored unless MiscLibrary.PlayerIsNormalOrIsRiding accepts the
            // character's current state, so combat or death clips are not replaced by movement
            // clips.
            if (MiscLibrary.PlayerIsNormalOrIsRiding(character.State)) {
                if (state == MovementState.Idle) {
                    if (AllowAutomaticIdleAnimations) {
                        PlayAnimation("", true);
                    }
                }
                else if (state != MovementState.Unknown) {
                    // The enum name is used as the clip name, so each movement state other than
                    // Idle and Unknown needs a clip with exactly that name.
                    PlayAnimation(state.ToString(), false);
                }
            }
        }

        private void HandleStateChanged(CharacterBase character, CharacterState state) {
            if (state == CharacterState.Combat) {
                animation.CrossFade("SpearIntro", 0.3f);

                // Starts aiming 0.3 seconds before the intro clip ends, but only if the character
                // is still in combat by then. The lean-forward state is enabled at that point.
                StartCoroutine(StartAnimation("SpearAim",
                               animation["SpearIntro"].length - 0.3f,
                               0.2f,
                               delegate { return character.State == CharacterState.Combat; },
                               delegate {
                                                 if (_SpearLeanforward != null) {
                                                     _SpearLeanforward.enabled = true;
                                                 }
                               }));

                return;
            }

            if (MiscLibrary.PlayerIsNormalOrIsRiding(state)) {
                // Returning to an accepted state always fades to "IdleA" rather than a random
                // idle, with a blend of 0.2 to 0.4 seconds.
                animation.CrossFade("IdleA", Random.Range(0.2f, 0.4f));

                if (_SpearLeanforward != null) {
                    _SpearLeanforward.enabled = false;
                }
            }
            else if (state == CharacterState.CombatShoot) {
                animation.CrossFade("ringthrow", 0.1f, PlayMode.StopSameLayer);

                // ClampForever holds the throw on its last frame until another cross-fade replaces
                // it.
                animation["ringthrow"].wrapMode = WrapMode.ClampForever;

            }
            else if (state == CharacterState.Dead) {
                animation["Die"].wrapMode = WrapMode.ClampForever;

                animation.CrossFade("Die", 0.1f, PlayMode.StopAll);

                // A dead character stops moving and no longer runs NPC logic; the Die clip holds
                // its last frame.
                gameObject.GetComponent<CharacterController>().enabled = false;
                gameObject.GetComponent<NpcCharacter>().enabled = false;
            }
            else if(state == CharacterState.Injured) {
                animation.CrossFade("Injured", Random.Range(0.1f, 0.2f));
            }
        }

        /// <summary>
        /// An idle request is honoured only when both isIdle and the NpcCharacter flag are true.
        /// For example, ("", true) with the flag false falls through to the else branch, plays
        /// nothing and logs the first error.
        /// </summary>
        public void PlayAnimation(string animationName, bool isIdle) {
            // The random idle runs only if the NpcCharacter allows automatic idles; in that case
            // animationName is ignored.
            if (isIdle && gameObject.GetComponent<NpcCharacter>().AllowAutomaticIdleAnimation) {
                var clipName = _GetRandomIdleAnimationName();

                // A random start time keeps several NPCs from playing the same idle in sync.
                if (UseRandomIdleClipPosition) {
                    var anim = animation[clipName];
                    // With an int lower bound and a float length, the float Range is used, so any
                    // start time from 0 to the clip length can be picked.
                    anim.time = Random.Range(0, anim.length);
                }

                animation.CrossFade(clipName, 0.2f);
            }
            else {
                // An explicit name plays with a random 0.1 to 0.2 second blend; an empty name
                // plays nothing and only logs which case was hit.
                if (animationName != "") {
                    animation.CrossFade(animationName, Random.Range(0.1f, 0.2f));
                }
                else if(animationName == "") {
                    if (isIdle && !gameObject.GetComponent<NpcCharacter>().AllowAutomaticIdleAnimation) {
                        Debug.LogError("NPCAnimController:PlayAnimation >> " + gameObject.name + " eine RandomIdle soll gespielt werden, aber AllowAutomaticIdleAnimation ist false! In Attendive?");
                    }
                    else {
                        Debug.LogError("NPCAnimController:PlayAnimation >> " + gameObject.name + " animationName ist leer und isIdle false! Welche Animation soll gespielt werden?");
                    }
                }
            }
        }

        /// <summary>
        /// The callback fires after waitTime plus the clip length, with the blend time not added: a
        /// 1 second wait and a 2.5 second clip give about 3.5 seconds.
        /// </summary>
        public IEnumerator StartAnimationWithCallBack(string animationName,
                                                      float waitTime,
                                                      float blendTime,
                                                      Action completeAction = null) {
            yield return new WaitForSeconds(waitTime);
            animation.CrossFade(animationName, blendTime);

            // The callback runs after the clip's full length, counted from the start of the blend.
            yield return new WaitForSeconds(animation.GetClip(animationName).length);

            if (completeAction != null) {
                completeAction();
            }
        }

        /// <summary>
        /// Same timing as StartAnimationWithCallBack, but the clip is a random idle picked after
        /// the wait.
        /// </summary>
        public IEnumerator StartRandomIdleAnimationWithCallBack(float waitTime, float blendTime, Action completeAction = null) {
            yield return new WaitForSeconds(waitTime);

            var animationName = _GetRandomIdleAnimationName();

            animation.CrossFade(animationName, blendTime);

            yield return new WaitForSeconds(animation.GetClip(animationName).length);

            if (completeAction != null) {
                completeAction();
            }
        }

        /// <summary>
        /// The condition is checked only once, when the wait ends. The callback runs right after
        /// the cross-fade starts, not when the clip finishes.
        /// </summary>
        public IEnumerator StartAnimation(string animationName,
                                          float waitTime,
                                          float blendTime,
                                          Func<bool> condition = null,
                                          Action completeAction = null) {
            yield return new WaitForSeconds(waitTime);

            // With no condition, nothing plays and the callback never runs.
            if (condition != null && condition()) {
                animation.CrossFade(animationName, blendTime);

                if (completeAction != null) {
                    completeAction();
                }
            }
        }
    }    
}
