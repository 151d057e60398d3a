/*
 * A tutorial condition that becomes completed when the resource manager raises its
 * beaver-skin-used event. It listens from Start until Stop, and the subscription stays active
 * through Pause and Resume, which do nothing.
 */
using Evolution.IndianHunter.World.Resources;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
    class UseBeaverSkinCondition : TutorialConditionBase
    {
        public UseBeaverSkinCondition(Evolution.Quests.QuestContext context) : base(context) { }

        protected override void Start()
        {
            base.Start();
            ResourceManager.Instance.BeaverSkinUsed += OnBeaverSkinUsed;
        }

        void OnBeaverSkinUsed()
        {
            Completed = true;
        }

        protected override void Stop()
        {
            // Removing the handler lets the shared resource manager stop calling into this
            // condition once it has stopped.
            ResourceManager.Instance.BeaverSkinUsed -= OnBeaverSkinUsed;
        }
        protected override void Pause()
        {

        }

        protected override void Resume()
        {

        }
    }
}
