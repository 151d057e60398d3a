/*
 * Plays one animation on the NPC's animation controller over several ticks and reports success
 * once it has finished. Setting Character caches the controller, which Execute needs. In the ready
 * state Execute stops the controller's coroutines, clears the path, disables automatic idles and
 * starts a clip with a completion callback. With no name, a random idle is started instead.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public sealed class PlayAnimationAction : ActionNode
    {
        private string _animationName;
        /// <summary>
        /// True while an attack clip plays; the facing coroutine loops until the finish callback or
        /// Stop clears it.
        /// </summary>
        private bool _isPlayingAttackAnimation;
        private NPCAnimationController _theController;

        public string AnimationName { get => _animationName; set => _animationName = value; }
        public override NpcCharacter Character
        {
            get => base.Character;
            set
            {
                base.Character = value;
                _theController = character.GetComponent<NPCAnimationController>();
            }
        }

        public PlayAnimationAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }
        public override NodeState Execute()
        {
            // Success is reported on the tick after the callback set it, and resetting to ready
            // lets the next tick start the animation again.
            if (State == NodeState.success)
            {
                State = NodeState.ready;
                return NodeState.success;
            }
            if (State == NodeState.ready)
            {
                if(AnimationName == null){
                    _theController.StopAllCoroutines();
                    this.character.ResetCurrentPath();
                    _theController.AllowAutomaticIdleAnimations = false;
                    _theController.StartCoroutine(_theController.StartRandomIdleAnimationWithCallBack(0f,0.2f,() => HandleAnimationFinished()));
                    State = NodeState.running;
                    return State;
                }
                
                _theController.StopAllCoroutines();
                this.character.ResetCurrentPath();
                _theController.AllowAutomaticIdleAnimations = false;
                this.character.movementBlocked = true;
                _theController.StartCoroutine(_theController.StartAnimationWithCallBack(AnimationName,0f,0.2f, () => HandleAnimationFinished()));
                // For the two attack clips the NPC also keeps turning toward the foe, and the foe
                // is wounded partway through the clip.
                if(AnimationName == "AttackB" || AnimationName == "Attack"){
                    _isPlayingAttackAnimation = true;
                    _theController.StartCoroutine(FaceCharWhileAttacking(internalBlackboard.lastNoticedFoe.transform));
                }
                State = NodeState.running;
                return State;
            }
            return NodeState.running;
        }

        private IEnumerator FaceCharWhileAttacking(Transform target)
        {
            yield return 0;
            float startTime = Time.time;
            CharacterBase player = null;

            if (internalBlackboard.lastNoticedFoe.GetComponent<CharacterBase>() != null)
            {
                player = internalBlackboard.lastNoticedFoe.GetComponent<CharacterBase>();
            }

            bool wounded = false;
			do
			{

				// The wound lands once, after half the clip's length has passed since the
				// coroutine's first frame; for a 2 s clip that is after 1 s.
				if (Time.time - startTime > _theController.animation.GetClip(_animationName).length / 2 && !wounded)
				{
                    if (player != null)
                    {
                        player.Wound();
                    }
                    wounded = true;
                }

				var lookPos = target.position - base.character.transform.position;
				lookPos.y = 0;
				var rotation = Quaternion.LookRotation(lookPos);
				// A fixed blend of 0.1 covers a tenth of the remaining angle each frame, so the
				// turn eases in rather than taking a set time.
				base.character.transform.rotation =
					Quaternion.Slerp(base.character.transform.rotation, rotation, 0.1f);

				yield return 0;
			} while (_isPlayingAttackAnimation);

            if (State == NodeState.running)
                State = NodeState.success;

        }

        public override void Stop(){
            _isPlayingAttackAnimation = false;
            State = NodeState.ready;
            base.Stop(); 
        }

        private void HandleAnimationFinished(){
            _isPlayingAttackAnimation = false;
            _theController.AllowAutomaticIdleAnimations = true;
            if (State == NodeState.running)
                State = NodeState.success;
        }
    }
}
