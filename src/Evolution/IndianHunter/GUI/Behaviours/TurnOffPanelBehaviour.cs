/*
 * Hides the panel named by Target when clicked, looking it up in UIContext at click time.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class TurnOffPanelBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		private string _target;

		#endregion

		#region Properties

		public string Target 
		{
			get 
			{
				return _target;
			}
			set 
			{
				_target = value;
			}
		}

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

		private void HandleTargetClicked()
		{
			// A name that is missing or not a Panel gives null from the as cast, and the next line
			// then throws, so Target must name a Panel.
			var targetPanel = UIContext.Instance[_target] as Lanvovio.Mobile.UI.Panel;
			targetPanel.Visible = false;
		}

		#endregion
	}
}
