/*
 * Base for tutorial conditions: gives Stop, Pause, Resume and HandleLevelLeft empty bodies so
 * subclasses override only what they need.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Quests;

    public class TutorialConditionBase : Condition {
        public TutorialConditionBase(QuestContext context) : base(context) {}

        protected override void Stop() {}
        protected override void Pause() {}
        protected override void Resume() {}

        public override void HandleLevelLeft() {}
    }
}
