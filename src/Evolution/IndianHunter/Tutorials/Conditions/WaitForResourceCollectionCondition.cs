/*
 * Completes a tutorial step once a harvestable of the configured resource type is ready to
 * collect. Start first checks the resource manager's current harvesting list, so a resource that
 * is already ready completes the step at once. It then listens for later ready-to-collect events
 * until Stop.
 */
using System.Collections.Generic;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    class WaitForResourceCollectionCondition : TutorialConditionBase
    {
        /// <summary>
        /// Supplies the resource type to match; it is the info object that created this condition.
        /// </summary>
        private readonly WaitForResourceCollectionConditionInfo _info;

        public WaitForResourceCollectionCondition(Evolution.Quests.QuestContext context, WaitForResourceCollectionConditionInfo info)
            : base(context)
        {
            _info = info;
        }

        protected override void Start()
        {
            base.Start();
            List<HarvestableInfo> _harvestedItems = ResourceManager.Instance.HarvestingItems;
            Debug.Log("Checking if resource is ready to collect...");
            // Find returns null when nothing matches, so an empty list, or one holding only
            // unready or other-type entries, sets Completed to false.
            Completed = _harvestedItems.Find(hInfo => hInfo.ReadyToCollect && hInfo.Resource == _info.ResType) != null;
            // Subscribes after the initial check; an event for another resource type leaves
            // Completed as it is.
            ResourceManager.Instance.ReadyToCollect += OnResourceReadyToCollect;
        }

        private void OnResourceReadyToCollect(HarvestableInfo harvestableInfo)
        {
            Debug.Log("Resource ready to collect : " + harvestableInfo);
            Debug.Log("Resource ready to collect : " + harvestableInfo.HType);
            Debug.Log("Resource ready to collect : " + harvestableInfo.Resource);
            if (harvestableInfo.Resource == _info.ResType)
                Completed = true;
        }

        protected override void Stop()
        {
            Debug.Log("Stopping Tutorial: WaitForResourceCollection");
            // Without this, the shared manager would keep calling the handler after the step ends.
            ResourceManager.Instance.ReadyToCollect -= OnResourceReadyToCollect;
        }
    }
}
