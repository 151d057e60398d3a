using System.Collections.Generic;

namespace Evolution.Components.Character.Quests
{
    /// <summary>
    /// The scripted work an NPC does for a quest; ArtificialIntelligence runs the items in order
    /// once the quest has started.
    /// </summary>
    public class AIInfo
    {
        public IList<AIWork> Work { get; set; }
    }
}
