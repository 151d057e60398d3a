using System;

namespace Evolution.Quests
{
    /// <summary>
    /// Raised whenever the state of a condition changes.
    /// </summary>
    /// <param name="sender">The condition that raises the event.</param>
    /// <param name="state">The new state of the condition.</param>
    public delegate void ConditionStateChangedHandler(Condition sender, Boolean state);

    /// <summary>
    /// Raised whenever the state of a quest changes.
    /// </summary>
    /// <param name="quest">The quest that raises the event.</param>
    /// <param name="state">The new state of the quest.</param>
    public delegate void QuestStateChangedHandler(Quest quest, QuestState state);
}
