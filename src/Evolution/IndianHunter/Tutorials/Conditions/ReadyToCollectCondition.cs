/*
 * Completes a tutorial step when a harvestable of a given type is ready to collect, optionally on
 * a given level. Start first searches the resource manager's current harvesting items and
 * completes at once on a hit. Otherwise it subscribes to ReadyToCollect, whose handler matches on
 * type alone.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using Evolution.Quests;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{

	class ReadyToCollectCondition : TutorialConditionBase
	{
		private HarvestableType _type;
		private LevelID			_levelID;

		public ReadyToCollectCondition( QuestContext context, HarvestableType type, LevelID levelID ) : base( context )
		{
			_type = type;
			_levelID = levelID;
		}

		protected override void Start () 
		{
			base.Start();
		
			int index = 0;
			
			// LevelID.None, the info's default, means any level; any other value must also match
			// the item's level. FindIndex returns -1 when nothing matches.
			if( _levelID != LevelID.None )
			{
				index = ResourceManager.Instance.HarvestingItems.FindIndex( info => { return info.ReadyToCollect && info.Level == _levelID && info.HType == _type; } );	
			}
			else
			{
				index = ResourceManager.Instance.HarvestingItems.FindIndex( info => { return info.ReadyToCollect && info.HType == _type; } );
			}
		
			Completed = index != -1;
		
			if( Completed )
			{
				// Returning here leaves the ReadyToCollect handler unsubscribed, because the step
				// is already complete.
				return;
			}
		
			ResourceManager.Instance.ReadyToCollect += OnReadyToCollect;
		}

		private void OnReadyToCollect( HarvestableInfo harvestableInfo )
		{
			Completed = harvestableInfo.HType == _type;
		}

		protected override void Stop ()
		{
			ResourceManager.Instance.ReadyToCollect -= OnReadyToCollect;
		}

		protected override void Pause ()
		{
		}

		protected override void Resume ()
		{
		}
	}

	class ReadyToCollectConditionInfo : ConditionInfo
	{
		private readonly HarvestableType _type;
		private LevelID			_levelID;

		public ReadyToCollectConditionInfo( HarvestableType type, LevelID levelID = LevelID.None ) : base()
		{
			_type = type;
			_levelID = levelID;
		}

		protected override Condition CreateConditionObject( QuestContext context )
		{
			return new ReadyToCollectCondition( context, _type, _levelID );
		}
	}
}
