/*
 * Starts a random idle on the NPC's animation controller. It reports running only while a clip
 * named Idle is playing. Otherwise it asks the controller to play an idle with an empty name and
 * returns success in the same tick. The controller is looked up again on every call.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public class RandomIdleAction : ActionNode
    {
        public RandomIdleAction(string name = null) : base(name)
        {
        }
        public override NodeState Execute()
        {
            NPCAnimationController theController = this.character.GetComponent<NPCAnimationController>();

            if(theController.animation.IsPlaying("Idle"))
                return NodeState.running;

            PlayAnimation("",true);
            
            return NodeState.success;
        }
        private void _InitializeRandomIdleAninmations(){
            NPCAnimationController theController = this.character.GetComponent<NPCAnimationController>();
            if(theController != null){
                theController.UseRandomIdleClipPosition = true;
            }
        }
        /// <summary>
        /// Does nothing when the character has no controller.
        /// </summary>
        protected void PlayAnimation(string animationName, bool isIdle)
        {
            NPCAnimationController theController = this.character.GetComponent<NPCAnimationController>();
            if (theController != null)
            {
                theController.PlayAnimation(animationName,isIdle);   
            }
        }
    }
}
