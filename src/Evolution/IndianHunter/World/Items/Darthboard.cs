/*
 * Runs a shooting-range target: it listens on the "MISC" channel for its ActionName and scores
 * projectiles only while that action is switched on. Each scoring hit adds points by hitzone to
 * the level's HuntPoints and sends a running hit count back out on "MISC". Through ITargetable it
 * can be clicked, marked and unmarked; marking swaps in a copy of the target's material with
 * another shader, and Update pulses its rim colour while marked. GetHitzone supplies a random aim
 * point inside a chosen zone, and OnDestroy both unregisters the listener and raises Destroyed.
 */
using System;
using Evolution.Common;
using Evolution.IndianHunter.World.Weapons;
using Evolution.World;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    /// <summary>
    ///     A darthboard that can be hit by projectiles.
    ///     It immediately respawns when it is hit, and handles positional scoring.
    /// </summary>
    [AddComponentMenu("! EVO !/Items/Level 01/Darthboard")]
    public class Darthboard : MonoBehaviour, ITargetable
    {
        public string ActionName;
        /// <summary>
        /// Keys 0→0, 0.5→1, 1→0, so with the defaults the rim colour goes from ColorA to ColorB and
        /// back.
        /// </summary>
        public AnimationCurve ColorTransition = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

        public Color ColorA = Color.red;

        public Color ColorB = Color.white;

        public Shader ShaderMarked;

        public GameObject Target;
        /// <summary>
        /// Shared material captured in Awake; Mark clones it and Unmark puts it back.
        /// </summary>
        private Material _materialUnmarked;
        /// <summary>
        /// Set only by TriggeredOn/TriggeredOff on ActionName; while false, projectiles pass
        /// without scoring.
        /// </summary>
        private bool _IsActive;
        /// <summary>
        /// Hits scored by this instance; it grows by one per scoring hit and is sent as the action
        /// value.
        /// </summary>
        private int _Count;

        #region ITargeting

        public Transform Center
        {
            get { return transform; }
        }

        public bool IsMarked { get; private set; }

        public Transform Transform
        {
            get { return transform; }
        }

        public event Action Destroyed
        {
            add { _destroyed += value; }
            remove { _destroyed -= value; }
        }

        #endregion ITargeting

        #region MonoBehaviour

        private Action _destroyed;

        /// <summary>
        /// Registers on "MISC" before anything else, so the board can be switched on from the first
        /// action sent.
        /// </summary>
        private void Awake()
        {
            // install the listener and the sender
            EvoApplication.ActionChannels["MISC"].Add(HandleActionData);

            if (Target != null)
            {
                _materialUnmarked = Target.renderer.sharedMaterial;
                if (ShaderMarked == null)
                {
                    // Used only when no marked shader was assigned in the inspector.
                    ShaderMarked = Shader.Find("Rim Shaders/Diffuse");
                }
            }
            IsMarked = false;
        }

        private void Start()
        {
            // Makes the collider a trigger so projectiles raise OnTriggerEnter instead of bouncing
            // off.
            if (collider)
                collider.isTrigger = true;
        }


        private void Update()
        {
            if (IsMarked)
            {
                AnimateMaterial();
            }
        }

        /// <summary>
        /// Ignores actions with another name; any state other than TriggeredOn or TriggeredOff
        /// leaves _IsActive unchanged.
        /// </summary>
        private void HandleActionData(ActionData data)
        {
            if (data.Name != ActionName) return;

            if (data.State == ActionState.TriggeredOn)
            {
                _IsActive = true;
            }
            else if (data.State == ActionState.TriggeredOff)
            {
                _IsActive = false;
            }
        }

        private void OnDestroy()
        {
            EvoApplication.ActionChannels["MISC"].Remove(HandleActionData);

            // Reads the delegate into a local first so the null test and the call use the same
            // value.
            var _destroyedCopy = _destroyed;
            if (_destroyedCopy != null)
                _destroyedCopy();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_IsActive)
            {
                DoProjectileCollisionCheck(other.gameObject);
            }
        }

        /// <summary>
        /// Objects with no Projectile component are ignored and score nothing.
        /// </summary>
        private void DoProjectileCollisionCheck(GameObject go)
        {
            var p = go.GetComponent<Projectile>();
            if (p != null)
            {
                // projectile in trigger - give points	
                var hitpoints = 0;
                // Edge 100, Inner 200, Core 300; any other zone adds 0 but still counts as a hit
                // below.
                switch (p.Hitzone)
                {
                    case Hitzone.Edge:
                        hitpoints = 100;
                        break;
                    case Hitzone.Inner:
                        hitpoints = 200;
                        break;
                    case Hitzone.Core:
                        hitpoints = 300;
                        break;
                    default:
                        break;
                }
                StateManager.LevelStates.HuntPoints += hitpoints;

                // Pre-increment, so the first hit sends 1, the second 2.
                new ActionData(this, "LEVEL_01_TARGET_HITS", ActionState.Exclusive, ++_Count).Send("MISC");
            }
        }

        private void AnimateMaterial()
        {
            if (Target == null)
            {
                return;
            }
            // The curve is sampled at the game time in seconds, so the colour follows the curve's
            // value at the current moment.
            var percentage = ColorTransition.Evaluate(Time.time);
            var color = Color.Lerp(ColorA, ColorB, percentage);
            // Unity's renderer.material returns an instance for this renderer, so only this
            // board's colour changes.
            Target.renderer.material.SetColor("_RimColor", color);
        }

        #endregion MonoBehaviour

        public bool IsInRange(float maxDistance, Vector3 fromPos)
        {
            // Compares squared lengths to skip the square root: maxDistance 5 and a distance of 4
            // gives 16 < 25, which is in range.
            return (transform.position - fromPos).sqrMagnitude < maxDistance*maxDistance;
        }


        /// <summary>
        /// Does nothing once marked; otherwise it messages the tagged Player object and switches on
        /// the tutorial pointer.
        /// </summary>
        public void OnClick()
        {
            if (IsMarked)
                return;

            var player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                player.SendMessage("OnObjectTargeted", this);
            }


            //POINTING ARROW
            new ActionData(this, "target", ActionState.TriggeredOn, true).Send("TUTORIAL");
        }

        /// <summary>
        /// Sets IsMarked even when Target is null, so Update still runs but AnimateMaterial returns
        /// early.
        /// </summary>
        public void Mark()
        {
            if (IsMarked)
                return;
            IsMarked = true;
            if (Target == null)
            {
                return;
            }

            if (ShaderMarked != null)
            {
                Debug.Log("Switching shader to: " + ShaderMarked.name);
                // Clones the unmarked material so that changing the shader leaves the shared asset
                // untouched.
                var m = Instantiate(_materialUnmarked) as Material;
                m.shader = ShaderMarked;
                Target.renderer.material = m;
            }
            
        }

        /// <summary>
        /// Restores the shared material captured in Awake, replacing the clone Mark created.
        /// </summary>
        public void Unmark()
        {
            if (!IsMarked)
                return;
            IsMarked = false;
            if (Target != null)
            {
                Target.renderer.material = _materialUnmarked;
            }

            if (_materialUnmarked != null)
                Debug.Log("Switching shader to: " + _materialUnmarked.shader.name);
        }

        /// <summary>
        /// Returns the squared distance, the same units IsInRange compares; a point 3 units away
        /// gives 9.
        /// </summary>
        public float GetDistance(Vector3 fromPos)
        {
            return (transform.position - fromPos).sqrMagnitude;
        }

        /// <summary>
        /// Builds one world-space aim point by offsetting Center along its own X and Y axes.
        /// </summary>
        public Vector3[] GetHitzone(Hitzone hitzone)
        {
            var target = Center.position;

            float xclose, xfar, yclose, yfar;
            // Integer Random.Range excludes its maximum, so these are 0 or 1 and pick the sign on
            // each axis.
            var posx = UnityEngine.Random.Range(0, 2);
            var posy = UnityEngine.Random.Range(0, 2);
            float x;
            float y;

            switch (hitzone)
            {
                // Core: offset within ±0.1 on each axis around the centre.
                case Hitzone.Core:
                    x = UnityEngine.Random.Range(-0.1f, 0.1f);
                    y = UnityEngine.Random.Range(-0.1f, 0.1f);
                    target += Center.TransformDirection(new Vector3(x, y));
                    break;
                // Inner: each axis gets 0.1–0.3 with a random sign; posx 1 with xfar 0.25 gives x
                // = 0.25.
                case Hitzone.Inner:
                    xclose = UnityEngine.Random.Range(-0.3f, -0.1f);
                    xfar = UnityEngine.Random.Range(0.1f, 0.3f);

                    yclose = UnityEngine.Random.Range(-0.3f, -0.1f);
                    yfar = UnityEngine.Random.Range(0.1f, 0.3f);
                    x = posx == 0 ? xclose : xfar;
                    y = posy == 0 ? yclose : yfar;
                    target += Center.TransformDirection(new Vector3(x, y));
                    break;
                // Edge: same scheme with 0.4–0.6, using freshly drawn sign choices.
                case Hitzone.Edge:
                    xclose = UnityEngine.Random.Range(-0.6f, -0.4f);
                    xfar = UnityEngine.Random.Range(0.4f, 0.6f);

                    yclose = UnityEngine.Random.Range(-0.6f, -0.4f);
                    yfar = UnityEngine.Random.Range(0.4f, 0.6f);
                    posx = UnityEngine.Random.Range(0, 2);
                    posy = UnityEngine.Random.Range(0, 2);
                    x = posx == 0 ? xclose : xfar;
                    y = posy == 0 ? yclose : yfar;
                    target += Center.TransformDirection(new Vector3(x, y));
                    break;
                default:
                    break;
            }
            // An unknown zone falls through and returns the bare centre.
            return new[] {target};
        }
    }
}
