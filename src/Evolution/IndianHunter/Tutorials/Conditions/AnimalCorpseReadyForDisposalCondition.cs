/*
 * Completes a tutorial step once the webservice manager reports an animal corpse being added,
 * subscribing in Start and unsubscribing in Stop.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.IndianHunter.World.Resources;
    using Evolution.IndianHunter.Web;
    using Evolution.Quests;

    class AnimalCorpseReadyForDisposalCondition : TutorialConditionBase {

        public AnimalCorpseReadyForDisposalCondition(QuestContext context) : base(context) {}

        protected override void Start() {
            base.Start();

            IHWebserviceManager.Instance.AnimalCorpseAdded += OnAnimalCorpseAdded;
        }

        /// <summary>
        /// Any corpse counts; the harvestable info is not inspected, and nothing here sets
        /// Completed back to false.
        /// </summary>
        void OnAnimalCorpseAdded (HarvestableInfo info)
        {
            Completed = true;
        }
            
        protected override void Stop() {
            IHWebserviceManager.Instance.AnimalCorpseAdded -= OnAnimalCorpseAdded;
        }

        protected override void Pause() { }
        protected override void Resume() { }
    }
}
