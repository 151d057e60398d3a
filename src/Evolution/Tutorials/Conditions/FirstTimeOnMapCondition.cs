/*
 * Completes a tutorial step the first time the player reaches the map screen, and records this
 * under the IH_HAS_BEEN_ON_MAP key. Start checks the stored flag, then the current UI state. Only
 * if neither applies does it register a handler on the MISC action channel, which removes itself
 * once a map action arrives.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Tutorials.Conditions;
using Evolution.Quests;
using Evolution.IndianHunter.GUI;
using UnityEngine;
using Evolution;
using Evolution.Components.Character.Quests;

namespace Evolution.Tutorials.Conditions
{
    public class FirstTimeOnMapCondition : TutorialConditionBase
    {
        public const string IDENTIFIER = "FirstTimeOnMap";

        public FirstTimeOnMapCondition( QuestContext context ) : base( context )
        {
        }

        protected override void Start()
        {
            // A stored value of 1 returns before base.Start and without registering, so the step
            // is not tracked again.
            if (PlayerPrefs.GetInt("IH_HAS_BEEN_ON_MAP", 0) == 1)
            {
                return;
            }

            base.Start();

            if (StateManager.ActiveUI == UIState.Map)
            {
                Completed = true;
                Evolution.IndianHunter.Character.Player.PlayerPrefKey.SetKey("IH_HAS_BEEN_ON_MAP", "1", null);
                return;
            }

            EvoApplication.ActionChannels["MISC"].Add( OnActiveUIChange );
        }

        private void OnActiveUIChange( ActionData obj )
        {
            // Actions on the MISC channel are matched by name against the Map UI state's enum
            // name.
            if( obj.Name != UIState.Map.ToString() )
            {
                return;
            }

            Completed = true;

            Evolution.IndianHunter.Character.Player.PlayerPrefKey.SetKey("IH_HAS_BEEN_ON_MAP", "1", null);

            EvoApplication.ActionChannels["MISC"].Remove( OnActiveUIChange );
        }

        protected override void Stop()
        {
            EvoApplication.ActionChannels["MISC"].Remove( OnActiveUIChange );
        }

        protected override void Pause()
        {
        }

        protected override void Resume()
        {
        }
    }

    public class FirstTimeOnMapConditionInfo : ConditionInfo
    {
        protected override Condition CreateConditionObject(QuestContext context)
        {
            return new FirstTimeOnMapCondition( context );
        }
    }
}
