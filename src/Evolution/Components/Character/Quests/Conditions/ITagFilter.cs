using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Conditions
{
    /// <summary>
    /// Represents a filter on event tags.
    /// </summary>
    public interface ITagFilter
    {
        /// <summary>
        /// Checks whether the filter matches the supplied tag.
        /// </summary>
        /// <param name="tag">The tag to check.</param>
        /// <param name="context">The quest context the filter is executed in.</param>
        /// <returns>True if the filter matches, otherwise false.</returns>
        bool IsMatching(object tag, QuestContext context);
    }
}
