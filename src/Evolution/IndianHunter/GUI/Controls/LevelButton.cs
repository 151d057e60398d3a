/*
 * A level-select button that owns a LevelRating child and a PaidSceneChangeBehaviour, both created
 * in the constructor. Setting Level passes the level name to both of them.
 */
using System.Xml.Serialization;
using UnityEngine;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;

using Evolution.IndianHunter.GUI.Behaviours;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class LevelButton : IHButton
	{
		protected PaidSceneChangeBehaviour _Behaviour;
		protected LevelRating _Rating;

		protected string _Level;

		bool _ShowFeathers = true;
		public bool ShowFeathers
		{
			get { return _ShowFeathers; }
			set
			{
				_ShowFeathers = value;
				// Passing false hides the rating. Passing true only stores the flag and does not
				// make the rating visible again.
				if (!_ShowFeathers)
				{
					_Rating.Visible = false;
				}
			}
		}

		
		public string Level
		{
			get { return _Level; }
			set
			{
				_Rating.LevelName = value;
				_Behaviour.Scene = value;
				_Level = value;
			}
		}

		public LevelButton(string name = null) : base(name)
		{
			_Rating = new LevelRating();
			_Behaviour = new PaidSceneChangeBehaviour();
			// Marks the scene change as already bought, so the behaviour treats the level as paid
			// for.
			_Behaviour.IsAlreadyBought = true;
			AddChild(_Rating);

			AddBehaviour(_Behaviour);
			
			REFACTOR_LEGACY_TODO.LevelButtonCreated(this);
		}

		protected override void DrawInternal()
		{
			base.DrawInternal();

			// Disabled buttons are drawn at 25% opacity.
			Alpha = IsDisabled ? 0.25f : 1f;
		}
	}
}
