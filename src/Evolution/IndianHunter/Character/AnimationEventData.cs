namespace Evolution.IndianHunter.Character {
    /// <summary>
    /// Data for an animaion event
    /// </summary>
    public class AnimationEventData {
        /// <summary>
        /// Seconds into the animation at which the event fires, compared exactly by IsTheSame.
        /// </summary>
        public float Time; //The time in the animation where this event should trigger.
        public string CharacterName = "";
        public string AnimName = "";
        /// <summary>
        /// Creates an instance of AnimationEventData with the specified values
        /// </summary>
        /// <param name="characterName">The name of this event's character.</param>
        /// <param name="animName">The name of this event's animation.</param>
        /// <param name="time">The time in the animation where this event should trigger.</param>
        public AnimationEventData(string characterName, string animName, float time) {
            CharacterName = characterName;
            AnimName = animName;
            Time = time;
        }
        /// <summary>
        /// Tests if another event is the same as another
        /// </summary>
        /// <param name="other">The AnimationEventData being compared.</param>
        /// <returns>true if the events are the same</returns>
        public bool IsTheSame(AnimationEventData other) {
            // Exact comparison of all three fields, including float equality on Time, so events
            // whose times differ only by rounding are not the same. Throws if other is null.
            return other.AnimName == AnimName && other.CharacterName == CharacterName && other.Time == Time;
        }
    }
}
