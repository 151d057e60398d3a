using UnityEngine;

namespace Evolution.Components.Character.Quests
{
    /// <summary>
    /// One step of an NPC's quest work. Type tells ArtificialIntelligence which AI_ class the item
    /// is.
    /// </summary>
    public abstract class AIWork
    {
        public AIWorkType Type { get; private set; }

        protected AIWork(AIWorkType type)
        {
            Type = type;
        }
    }

    /// <summary>
    /// Walk to the scene object named Target until within Distance. Speed is the NPC's movement
    /// input, 0..1.
    /// </summary>
    public class AI_GOTO : AIWork
    {
        public string Target { get; set; }
        public float Distance { get; set; }
        public float Speed { get; set; }

        public AI_GOTO() : base(AIWorkType.AI_GOTO)
        {
        }
    }

    /// <summary>
    /// Turn towards the scene object named Target over Time seconds; a Time of 0 turns at once.
    /// </summary>
    public class AI_ROTATE_TO : AIWork
    {
        public string Target { get; set; }
        public float Time { get; set; }

        public AI_ROTATE_TO() : base(AIWorkType.AI_ROTATE_TO)
        {
        }
    }

    /// <summary>
    /// Shoot once with the weapon in hand; Akecheta first takes the Weidenring in the right hand.
    /// </summary>
    public class AI_SHOOT : AIWork
    {
        public AI_SHOOT() : base(AIWorkType.AI_SHOOT)
        {
        }
    }

    /// <summary>
    /// Play the clip AnimationName through the NPCAnimationController with this wrap mode and wait
    /// one clip length. IsIdle asks for a random idle clip instead when automatic idles are
    /// allowed.
    /// </summary>
    public class AI_PLAY_ANIMATION : AIWork
    {
        public string AnimationName { get; set; }
        public WrapMode AnimationWrapMode { get; set; }
        public bool IsIdle { get; set; }

        public AI_PLAY_ANIMATION() : base(AIWorkType.AI_PLAY_ANIMATION)
        {
        }
    }
}
