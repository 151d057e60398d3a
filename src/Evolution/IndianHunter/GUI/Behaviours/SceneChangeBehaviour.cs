/*
 * Loads the level named by Scene when clicked; the string is converted to a Level by an explicit
 * cast.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class SceneChangeBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields
		protected UIState _State;
		#endregion

		#region Properties

		public string Scene { get; set; }

		#endregion

		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		/// <summary>
		/// Virtual so that subclasses such as PaidSceneChangeBehaviour can replace the click
		/// action.
		/// </summary>
		protected virtual void HandleTargetClicked()
		{
			StateManager.LoadLevel((Level)this.Scene,true);
		}

		#endregion
	}

}
