/*
 * Completes a tutorial step once the resource manager reports that harvesting started for one
 * harvestable type. Start subscribes to HarvestStarted and Stop unsubscribes.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using Evolution.Quests;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{

	class StartHarvestingCondition : TutorialConditionBase
	{
		private HarvestableType _type;

		public StartHarvestingCondition( QuestContext context, HarvestableType type ) : base( context )
		{
			_type = type;
		}

		protected override void Start () 
		{
			Debug.Log( "StartHarvestingCondition: Starting quest" );

			base.Start();

			ResourceManager.Instance.HarvestStarted += OnHarvestingStarted;
		}

		private void OnHarvestingStarted( HarvestableInfo info )
		{
			// Other types are ignored and leave Completed unchanged; a match sets it true, and
			// nothing here sets it back.
			if( info.HType != _type )
			{
				return;
			}
			
			Debug.Log( "StartHarvestingCondition: Harvesting has started" );
			Completed = true;
		}

		protected override void Stop ()
		{
			ResourceManager.Instance.HarvestStarted -= OnHarvestingStarted;
		}

		protected override void Pause ()
		{
		}

		protected override void Resume ()
		{
		}
	}
}
