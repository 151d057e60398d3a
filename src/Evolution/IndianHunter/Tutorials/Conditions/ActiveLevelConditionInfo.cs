/*
 * Describes a level-load tutorial condition, a list of levels and whether any one (OR) or all of
 * them (AND) must load, and builds the matching ActiveLevelCondition.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Components.Character.Quests;
    using Evolution.IndianHunter.Types;
    using Evolution.Quests;
    using System.Collections.Generic;

    class ActiveLevelConditionInfo : ConditionInfo {
        public bool UseOrOperator = false;
        public List<LevelID> LevelID = new List<LevelID>();

        /// <summary>
        /// The params array lets callers list levels inline; they are appended in the order given.
        /// </summary>
        public ActiveLevelConditionInfo(bool useOrOperator, params LevelID[] levelID) {
            UseOrOperator = useOrOperator;
            LevelID.AddRange(levelID);
        }

        protected override Condition CreateConditionObject(QuestContext context) {
            return new ActiveLevelCondition(context, this);
        }
    }
}
