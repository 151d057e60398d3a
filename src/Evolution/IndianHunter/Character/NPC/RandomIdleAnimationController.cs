/*
 * Plays random idle animations. Start gives every animation state one random speed between 0.7 and
 * 1 and starts a coroutine. In a loop the coroutine pauses 0.1 to 0.2, cross-fades to a randomly
 * chosen idle, then waits for the default clip's length divided by that speed.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC {
    [AddComponentMenu("! EVO !/Alive/RandomIdleAnimationController")]
    internal class RandomIdleAnimationController : MonoBehaviour {
        public int NumberOfIdleAnimations = 1;
        public float MinimumBlendWaitTime = 0.1f;
        public float MaximumBlendWaitTime = 0.2f;

        private float _Speed = 1;

        private void Start() {
            // The coroutine halts at its first wait, so the speed below is set before any clip is
            // chosen.
            StartCoroutine(StartAnimation());

            _Speed = Random.Range(0.7f, 1);

            foreach (AnimationState state in animation) {
                state.speed = _Speed;
            }
        }

        private string _GetRandomIdleAnimationName() {
            string returnValue = "Idle";

            const string chars = "ABCDEFG";
            // The index runs from 0 to NumberOfIdleAnimations - 1, e.g. 3 picks IdleA, IdleB or
            // IdleC; an index past G leaves plain Idle.
            int index = Random.Range(0, NumberOfIdleAnimations);

            if (index >= 0 && index < chars.Length) {
                returnValue += chars[index];
            }

            return returnValue;
        }

        public IEnumerator StartAnimation() {
            while (true) {
                yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));

                var animationName = _GetRandomIdleAnimationName();

                animation.CrossFade(animationName, Random.Range(MinimumBlendWaitTime, MaximumBlendWaitTime));

                yield return new WaitForSeconds(animation.clip.length / _Speed);
            }
        }
    }
}
