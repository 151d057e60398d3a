using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.Components.Character.Quests;
using Evolution.Components.Character.Quests.Conditions;
using Evolution.Components.Character.Quests.Triggers;
using Evolution.IndianHunter.Quests.Conditions;
using Evolution.Quests;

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
        /// A quest per story level; the other levels and the NPCs get Empty: a quest with nothing
        /// to do that is not shown to the player.
        /// </summary>
        static QuestLibrary()
        {
            Quests = new QuestInfo[Level.Count];
            NPCQuests = new Dictionary<NPC, QuestInfo[]>();
            Empty = new QuestInfo(0) { Name = "EMPTY", InvisibleToPlayer = true };

            // Level 1: to the practice range, then three hits on the target; the dartboard scores
            // while LEVEL_01_TARGET is on.
            ConditionInfo hit = new ActionConditionInfo(ActionChannels.MISC, "LEVEL_01_TARGET_HITS", ActionState.Exclusive);
            Quests[Level.Level_01] = LevelQuest(Level.Level_01, 300, "RANGE", "TARGET",
                new[] { Step("IH_LEVEL_01_TARGET_1", hit, "IH_LEVEL_01_TARGET_2"), Step("IH_LEVEL_01_TARGET_2", hit, "IH_LEVEL_01_TARGET_3"),
                        Step("IH_LEVEL_01_TARGET_3", hit, null) }, "Darthboard",
                new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.MISC, "LEVEL_01_TARGET", ActionState.TriggeredOn) },
                new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.MISC, "LEVEL_01_TARGET", ActionState.TriggeredOff) });
            // Akecheta at the practice range: once the child has hit the target, he goes to his
            // place beside the range, turns down it, throws the willow ring for the child to hit in
            // flight (Weidenring) and cheers.
            CreateNPC(NPC.Akecheta)[Level.Level_01] = new QuestInfo(0, new[]
                {
                    new QuestInfo(1, conditions: new[] { hit },
                                  requiredQuests: new QuestReferenceInfo[] { "IH_LEVEL_01_AKECHETA_RING" })
                        { Name = "IH_LEVEL_01_AKECHETA_WAIT", IsActiveByDefault = true, InvisibleToPlayer = true },
                    new QuestInfo(2)
                    {
                        Name = "IH_LEVEL_01_AKECHETA_RING", InvisibleToPlayer = true,
                        AIInfo = new AIInfo { Work = new AIWork[]
                        {
                            new AI_GOTO { Target = "IH_LEVEL_01_RING_PLACE", Distance = 1f, Speed = 1f },
                            new AI_ROTATE_TO { Target = "IH_LEVEL_01_RING_TARGET", Time = 0.5f },
                            new AI_SHOOT(),
                            new AI_PLAY_ANIMATION { AnimationName = "Cheer", AnimationWrapMode = UnityEngine.WrapMode.Once },
                        } }
                    },
                }) { Name = "IH_LEVEL_01_AKECHETA", InvisibleToPlayer = true };
            // Level 2: the bison hunt (its points and escape) is on while the hunt quest runs.
            Quests[Level.Level_02] = HuntQuest(Level.Level_02, 600,
                new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.QUESTS, "LEVEL02_HUNT_BISON", ActionState.Start) },
                new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.QUESTS, "LEVEL02_HUNT_BISON", ActionState.Finish) });
            // Level 4: the sacred fire on the way is lit when the child enters its place.
            Quests[Level.Level_04] = HuntQuest(Level.Level_04, 600, null, null, null,
                new QuestInfo(4, conditions: new ConditionInfo[] { new ActionConditionInfo(ActionChannels.TRIGGERS, "SacredFireZone", ActionState.TriggeredOn) },
                              triggers: new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.GAMEOBJECTS, "SacredFire", ActionState.TriggeredOn), new ActionTriggerInfo(ActionChannels.PARTICLES, "SacredFire", ActionState.TriggeredOn),
                                  new ActionTriggerInfo(ActionChannels.PARTICLES, "SacredFire", ActionState.On), new ActionTriggerInfo(ActionChannels.TRIGGERCOMPONENTS, "SacredFire", ActionState.TriggeredOn) })
                    { Name = "IH_LEVEL_04_SACRED_FIRE", IsActiveByDefault = true, InvisibleToPlayer = true });
            foreach (Level level in new[] { Level.Level_03, Level.Level_05, Level.Level_06, Level.Level_07,
                                            Level.Level_08, Level.Level_09, Level.Level_10, Level.Level_11, Level.Level_12 })
            {
                Quests[level] = HuntQuest(level, 600 + 60 * (level.ArrayIndex / 4), null, null,
                    level == Level.Level_05 ? IH_ItemType.ITEM_WATERBAG : level == Level.Level_07 ? IH_ItemType.IH_LEVEL_07_BOW : (IH_ItemType?)null);
            }
        }

        /// <summary>
        /// The hunting levels: follow the tracks, then hunt until back at the level's end; places
        /// on the way are further steps of the level; where the level's parts make an item (levels
        /// 5 and 7), it is built there by dragging them.
        /// </summary>
        private static QuestInfo HuntQuest(Level level, int seconds, TriggerInfo[] huntStart, TriggerInfo[] huntEnd, IH_ItemType? build = null, params QuestInfo[] places)
        {
            string name = "IH_" + level.LevelID.ToString().ToUpper();
            var end = Step(name + "_HUNT_END", new ActionConditionInfo(ActionChannels.TRIGGERS, name + "_END", ActionState.TriggeredOn), build == null ? null : name + "_BUILD");
            return LevelQuest(level, seconds, "TRACKS", "HUNT", build == null ? new[] { end } : new[] { end,
                    new QuestInfo(0, conditions: new ConditionInfo[] { new ActionConditionInfo(ActionChannels.GAMEOBJECTS, "BUILD_ACTION", ActionState.Finished) },
                                  actions: new TriggerInfo[] { new GUI.Controls.ItemBuildInterface.BuildTriggerInfo(ItemLibrary.GetItem(build.Value)) })
                        { Name = name + "_BUILD", InvisibleToPlayer = true } },
                name + "_END", huntStart, huntEnd, places);
        }

        /// <summary>
        /// A hidden step of a task, done when its condition holds; it starts the next step.
        /// </summary>
        private static QuestInfo Step(string name, ConditionInfo done, string next)
        {
            return new QuestInfo(0, conditions: new[] { done }, requiredQuests: next == null ? null : new QuestReferenceInfo[] { next })
                { Name = name, InvisibleToPlayer = true };
        }

        /// <summary>
        /// The quest "IH_LEVEL_xx" of a story level (named as the mission goals match it). Its
        /// first step is reached at the trigger zone of the same name; then the task runs (its goal
        /// shows the minutes of the timer) until its steps are done one after the other, which
        /// gives the timer points and completes the level: IH_LEVEL_xx_OVER, then the level is
        /// left finished. When the timer runs out first, the level fails and is left.
        /// </summary>
        private static QuestInfo LevelQuest(Level level, int seconds, string first, string task, QuestInfo[] taskSteps,
                                             string taskLocation, TriggerInfo[] taskStart, TriggerInfo[] taskEnd, params QuestInfo[] places)
        {
            string name = "IH_" + level.LevelID.ToString().ToUpper();
            var taskEndTriggers = new List<TriggerInfo>(taskEnd ?? new TriggerInfo[0]);
            taskEndTriggers.Add(new ActionTriggerInfo(ActionChannels.TIMER, "timerpoints", ActionState.Start, 1));
            taskEndTriggers.Add(new QuestStateTriggerInfo(QuestStateChange.Completed, name));
            taskSteps[0].IsActiveByDefault = true;
            var steps = new[]
            {
                new QuestInfo(1, conditions: new ConditionInfo[] { new ActionConditionInfo(ActionChannels.TRIGGERS, name + "_" + first, ActionState.TriggeredOn) },
                              requiredQuests: new QuestReferenceInfo[] { name + "_" + task })
                    { Name = name + "_" + first, IsActiveByDefault = true, Location = new[] { name + "_" + first } },
                new QuestInfo(2, taskSteps, new ConditionInfo[] { new DisplayedConditionInfo((seconds / 60).ToString()) },
                              taskEndTriggers.ToArray(), actions: taskStart)
                    { Name = name + "_" + task, Location = new[] { taskLocation } },
                new QuestInfo(3, conditions: new ConditionInfo[] { new TimerConditionInfo(seconds) },
                              triggers: new TriggerInfo[] { new QuestStateTriggerInfo(QuestStateChange.Stop, name), new LeaveLevelTriggerInfo(true) })
                    { Name = name + "_TIMER", IsActiveByDefault = true, InvisibleToPlayer = true },
            };
            return new QuestInfo(0, steps.Concat(places).ToArray(), triggers: new TriggerInfo[] { new ActionTriggerInfo(ActionChannels.MISC, name + "_OVER"), new LeaveLevelTriggerInfo(false) })
                { Name = name };
        }

        /// <summary>
        /// Leaves the level through StateManager.LeaveLevel as finished, failed or not.
        /// </summary>
        private sealed class LeaveLevelTriggerInfo : TriggerInfo
        {
            private readonly bool _Failed;

            public LeaveLevelTriggerInfo(bool failed)
            {
                _Failed = failed;
            }

            protected override Trigger CreateConditionObject(QuestContext context)
            {
                return new LeaveLevelTrigger(context, _Failed);
            }
        }

        private sealed class LeaveLevelTrigger : Trigger
        {
            private readonly bool _Failed;

            public LeaveLevelTrigger(QuestContext context, bool failed)
                : base(context)
            {
                _Failed = failed;
            }

            /// <summary>
            /// Only the quests of the player standing in the level now leave it; those of a level
            /// replaced without being left still listen, but their player is gone.
            /// </summary>
            protected override void Execute()
            {
                if ((Context.Manager.Character as UnityEngine.Object) != null && Context.Manager.Character == EvoApplication.PlayerCharacter)
                {
                    StateManager.LeaveLevel(true, _Failed);
                }
            }
        }
    }
}
