/*
 * Completes a tutorial step when crafting starts for the listed item types, either for any one of
 * them or for all of them. The info object holds the types and the mode. Start subscribes to
 * StartedCrafting and seeds a false entry per type, and each event updates that map until Stop
 * unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.Types;
using Evolution.Quests;
using Evolution.IndianHunter.Web;
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Conditions
{
	class StartCraftingCondition : TutorialConditionBase
	{
		private StartCraftingConditionInfo _info = null;

		private Dictionary<CraftingItemType, bool> _completed = new Dictionary<CraftingItemType, bool>();

		public StartCraftingCondition( QuestContext context, StartCraftingConditionInfo info ) : base( context )
		{
			_info = info;
		}

		protected override void Start () 
		{
			base.Start();

			IHWebserviceManager.Instance.StartedCrafting += OnStartedCrafting;

			foreach( CraftingItemType type in _info.ItemType )
			{
				// Dictionary.Add throws if the same type appears twice in the list.
				_completed.Add( type, false );
			}
		}

		private void OnStartedCrafting( CraftingItem craftingItem, CraftingStatus craftingStatus )
		{
			if( _info.UseOrOperator )
			{
				// Or-mode: any listed type completes the step, while an unlisted type sets
				// Completed back to false.
				Completed = _completed.ContainsKey( craftingItem.Type );
				return;
			}
			else
			{
				if( !_completed.ContainsKey( craftingItem.Type ) )
				{
					return;
				}

				// And-mode, with types A and B: starting A gives {A:true, B:false} and Completed
				// false; starting B then makes all entries true.
				_completed[ craftingItem.Type ] = true;
				
				// Complete once every listed type has started crafting.
				bool all = true;
				foreach( KeyValuePair<CraftingItemType, bool> pair in _completed )
				{
					all &= pair.Value;
				}
				Completed = all;
			}
		}

		protected override void Stop ()
		{
			IHWebserviceManager.Instance.StartedCrafting -= OnStartedCrafting;
		}

		protected override void Pause ()
		{
		}

		protected override void Resume ()
		{
		}

	}

	class StartCraftingConditionInfo : ConditionInfo
	{
		public CraftingItemType[] ItemType;

		public bool UseOrOperator
		{
			get;
			private set;
		}

		public StartCraftingConditionInfo( bool useOrOperator, params CraftingItemType[] type ) : base()
		{
			UseOrOperator = useOrOperator;
			ItemType = type;
		}

		protected override Condition CreateConditionObject( QuestContext context )
		{
			return new StartCraftingCondition( context, this );
		}
	}
}
