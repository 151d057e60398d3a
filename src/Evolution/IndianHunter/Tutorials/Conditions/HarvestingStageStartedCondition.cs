/*
 * Completes a tutorial step when the webservice manager reports that harvesting started at a
 * particular stage. The info object carries the wanted stage and builds the condition. Start
 * subscribes to the StartedHarvesting event, each event compares the two stages, and Stop
 * unsubscribes.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using Evolution.Quests;
using Evolution.IndianHunter.Web;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{

	class HarvestingStageStartedCondition : TutorialConditionBase
	{
		private HarvestingStageStartedConditionInfo _info = null;

		public HarvestingStageStartedCondition( QuestContext context, HarvestingStageStartedConditionInfo info ) : base( context )
		{
			_info = info;
		}

		protected override void Start () 
		{
			base.Start();

			IHWebserviceManager.Instance.StartedHarvesting += OnHarvestStarted;
		}

		private void OnHarvestStarted( HarvestableInfo harvestableInfo )
		{
			Debug.Log( "CONDITION: Harvesting was started. Stage is " + harvestableInfo.Stage );
			// Completed is assigned rather than only set on a match, so it reflects the most
			// recent harvest start: a later start at another stage sets it back to false.
			Completed = _info.Stage == harvestableInfo.Stage;
		}

		protected override void Stop ()
		{
			IHWebserviceManager.Instance.StartedHarvesting -= OnHarvestStarted;
		}

		protected override void Pause ()
		{
		}

		protected override void Resume ()
		{
		}
	}

	class HarvestingStageStartedConditionInfo : ConditionInfo
	{
		public HarvestStage Stage
		{
			get;
			private set;
		}

		public HarvestingStageStartedConditionInfo( HarvestStage stage ) : base()
		{
			Stage = stage;
		}

		protected override Condition CreateConditionObject( QuestContext context )
		{
			return new HarvestingStageStartedCondition( context, this );
		}
	}
}
