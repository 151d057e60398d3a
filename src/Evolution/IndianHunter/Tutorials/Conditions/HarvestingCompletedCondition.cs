/*
 * Completes a tutorial step when ResourceManager reports a collected harvestable of the configured
 * HarvestableType. The collection handler is attached in Start and detached in Stop.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.IndianHunter.GUI;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.Web;
    using Evolution.IndianHunter.World;
    using Evolution.IndianHunter.World.Resources;
    using Evolution.Quests;
    using UnityEngine;
    using Lanvovio;

    class HarvestingCompletedCondition : TutorialConditionBase {

        private readonly HarvestableType _type;

        public HarvestingCompletedCondition(QuestContext context, HarvestableType type)
            : base(context) {
                _type = type;
        }

        protected override void Start() {
            base.Start();

            var mgr = ResourceManager.Instance;
            mgr.Collected += OnHarvestCollected;
        }

        /// <summary>
        /// Each collection overwrites Completed, so it reflects only the most recent item:
        /// collecting the configured type sets it true, and collecting another type afterwards sets
        /// it false.
        /// </summary>
        private void OnHarvestCollected(HarvestableInfo harvestableInfo) {
            Completed = harvestableInfo.HType == _type;
        }

        protected override void Stop() {
            ResourceManager.Instance.Collected -= OnHarvestCollected;
        }

        protected override void Pause() { }
        protected override void Resume() { }

        public override void HandleLevelLeft() { }
    }
}
