/*
 * Asks the webservice manager to authenticate the user on each click. Initialize subscribes the
 * handler to the button's Click and Deinitialize removes it, so a detached button no longer
 * triggers authentication.
 */
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Web;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class IHTryConnectBehaviour : BehaviourGenericBase<IHButton>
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
            // Must pair with Initialize; without it, the handler stays attached to the button's
            // Click.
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
            IHWebserviceManager.Instance.AuthenticateUser();
		}
		#endregion
	}
}
