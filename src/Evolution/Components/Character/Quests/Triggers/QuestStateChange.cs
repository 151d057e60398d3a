namespace Evolution.Components.Character.Quests.Triggers
{
    /// <summary>
    /// Represents the possible types of state changes on quests.
    /// </summary>
    public enum QuestStateChange
    {
        /// <summary>
        /// Changed when a quest is paused. 
        /// </summary>
        Pause,

        /// <summary>
        /// Changed when a paused quest is resumed.
        /// </summary>
        Resume,

        /// <summary>
        /// Changed when a quest is stopped.
        /// </summary>
        Stop,

        /// <summary>
        /// Changed when a quest is completed from outside its conditions.
        /// </summary>
        Completed
    }
}
