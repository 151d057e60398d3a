/*
 * Completes a tutorial step when the webservice manager reports a collected harvestable whose
 * Resource equals the ResourceType in ResourceCollectedConditionInfo. The handler is attached in
 * Start and detached in Stop.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.Web;
    using Evolution.IndianHunter.World.Resources;
    using Evolution.Quests;
    using Evolution.IndianHunter.World;
    using System;
    using UnityEngine;

    class ResourceCollectedCondition : TutorialConditionBase
    {
        ResourceCollectedConditionInfo _info;
        public ResourceCollectedCondition (QuestContext context, ResourceCollectedConditionInfo info) : base(context)
        {
            _info = info;
        }

        protected override void Start() {
            IHWebserviceManager.Instance.Collected += OnHarvestCollected;
        }

        private void OnHarvestCollected(HarvestableInfo hInfo) {
            Debug.Log("CONDITION: " + hInfo.HType + " was collected");

            // Each collection overwrites Completed, so only the most recent item's Resource
            // decides the result.
            Completed = hInfo.Resource == _info.Type;
        }

        protected override void Stop() {
            IHWebserviceManager.Instance.Collected -= OnHarvestCollected;
        }

        protected override void Pause() { }
        protected override void Resume() { }
    }
}
