/*
 * Completes a tutorial step when the webservice manager raises ChallengeDone, with the handler
 * attached in Start and detached in Stop.
 */
namespace Evolution.IndianHunter.Tutorials.Conditions {
    using Evolution.Quests;
    using Evolution.IndianHunter.Web;

    class ChallengeOpponentCompletedCondition : TutorialConditionBase {
        public ChallengeOpponentCompletedCondition(QuestContext context) : base(context) {}
        protected override void Start() {
            base.Start();
            IHWebserviceManager.Instance.ChallengeDone += OnChallengeDone;
        }

        /// <summary>
        /// Any finished challenge counts; the challenge data is not read.
        /// </summary>
        private void OnChallengeDone(IHWebserviceManager.ChallengeData challengeData) {
            Completed = true;
        }

        protected override void Stop() {
            IHWebserviceManager.Instance.ChallengeDone -= OnChallengeDone;
        }

        protected override void Pause() { }
        protected override void Resume() { }

        public override void HandleLevelLeft() { }
    }
}
