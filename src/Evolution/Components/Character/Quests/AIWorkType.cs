namespace Evolution.Components.Character.Quests
{
    /// <summary>
    /// Kinds of work an AI step can perform.
    /// </summary>
    public enum AIWorkType
    {
        AI_GOTO,
        AI_ROTATE_TO,
        AI_SHOOT,
        AI_PLAY_ANIMATION,

        // Names ArtificialIntelligence uses for the same kinds of work; never turned into
        // strings, so equal-valued aliases.
        GOTO = AI_GOTO,
        ROTATE_TO = AI_ROTATE_TO,
        SHOOT = AI_SHOOT,
        PLAY_ANIMATION = AI_PLAY_ANIMATION
    }

    /// <summary>
    /// Outcome a quest step reports.
    /// </summary>
    public enum QuestCompleteResult
    {
        Success,
        Fail,
        Ignore
    }
}
