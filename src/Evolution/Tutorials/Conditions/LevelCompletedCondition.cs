/*
 * Completes a tutorial step when the state manager reports that a given level was completed. The
 * info object stores the level ID and creates the condition, which listens to the static
 * LevelCompleted event from Start until Stop.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Tutorials.Conditions;
using Evolution.Quests;
using Evolution.Components.Character.Quests;

namespace Evolution.Tutorials.Conditions
{
    class LevelCompletedCondition : TutorialConditionBase
    {
        private LevelID _levelID;

        public LevelCompletedCondition( QuestContext context, LevelID levelID ) : base( context )
        {
            _levelID = levelID;
        }

        protected override void Start ()
        {
            base.Start();

            StateManager.LevelCompleted += OnLevelCompleted;
        }

        private void OnLevelCompleted( Level level )
        {
            // Completions of other levels are ignored; once the wanted level completes, Completed
            // stays true because nothing here resets it.
            if( level.LevelID != _levelID )
            {
                return;
            }
            Completed = true;
        }

        protected override void Stop ()
        {
            StateManager.LevelCompleted -= OnLevelCompleted;
        }

        /// <summary>
        /// Pause keeps the subscription, so a completion while paused still counts.
        /// </summary>
        protected override void Pause ()
        {
        }

        protected override void Resume ()
        {
        }
    }

    class LevelCompletedConditionInfo : ConditionInfo
    {
        private LevelID _levelID;

        public LevelCompletedConditionInfo( LevelID levelID ) : base()
        {
            _levelID = levelID;
        }

        protected override Condition CreateConditionObject( QuestContext context )
        {
            return new LevelCompletedCondition( context, _levelID );
        }
    }
}
