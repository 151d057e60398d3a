using System;
using System.Collections.Generic;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter {

    public static partial class QuestLibrary {

        /// <summary>
        /// Priority levels are spaced ten apart, so values can sit between them.
        /// </summary>
        public const Int32 PRIORITY_IMMEDIATELY = 0;
        public const Int32 PRIORITY_IMPORTANT = 10;
        public const Int32 PRIORITY_HIGH = 20;

        /// <summary>
        /// These can only be set by an initializer or static constructor, though array contents
        /// stay writable.
        /// </summary>
        private readonly static QuestInfo[] Quests;
        private readonly static Dictionary<NPC, QuestInfo[]> NPCQuests;
        public readonly static QuestInfo Empty;

        /// <summary>
        /// The tables start empty, so every level and NPC gets Empty: a quest with nothing to do
        /// that is not shown to the player.
        /// </summary>
        static QuestLibrary()
        {
            Quests = new QuestInfo[Level.Count];
            NPCQuests = new Dictionary<NPC, QuestInfo[]>();
            Empty = new QuestInfo(0) { Name = "EMPTY", InvisibleToPlayer = true };
        }
    }
}
