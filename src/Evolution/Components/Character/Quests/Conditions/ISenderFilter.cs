using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Conditions
{
    /// <summary>
    /// Represents a filter on event senders.
    /// </summary>
    public interface ISenderFilter
    {
        /// <summary>
        /// Checks whether the filter matches the supplied sender.
        /// </summary>
        /// <param name="sender">The event sender to check.</param>
        /// <param name="context">The quest context the filter is executed in.</param>
        /// <returns>True if the filter matches, otherwise false.</returns>
        bool IsMatching(object sender, QuestContext context);
    }
}
