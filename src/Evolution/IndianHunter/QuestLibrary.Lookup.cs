/*
 * Looks up quest entries by level, either globally or per NPC, and returns Empty for any
 * unregistered NPC or null slot; CreateNPC registers an NPC with one empty slot per level.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evolution.Components.Character;
using Evolution.Components.Character.Quests;
using Lanvovio;
using UnityEngine;

namespace Evolution.IndianHunter
{
    public static partial class QuestLibrary
    {
        private static QuestInfo[] CreateNPC(NPC npc)
        {
            var items = new QuestInfo[Level.Count];
            NPCQuests.Add(npc, items);
            return items;
        }

        public static QuestInfo GetItem(Level level)
        {
            // Indexes by the level's numeric value, so that value must be below the array length.
            return Quests[(int)level] ?? Empty;
        }

        public static QuestInfo GetNpcQuest(Level level, NPC npc)
        {
            QuestInfo[] array;
            if (NPCQuests.TryGetValue(npc, out array))
            {
                return array[(int) level] ?? Empty;
            }
            return Empty;
        }
    }
}
