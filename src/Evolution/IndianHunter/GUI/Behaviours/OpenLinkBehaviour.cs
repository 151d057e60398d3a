/*
 * Opens the configured Url through Unity's Application.OpenURL each time the button is clicked.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class OpenLinkBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		/// <summary>
		/// Holds the last assigned Url. The click passes it on unchanged, so it must be set before
		/// the first click.
		/// </summary>
		private string _Url;

		#endregion

		#region Properties

		public string Url 
		{
			get 
			{
				return _Url;
			}
			set 
			{
				_Url = value;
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
			Application.OpenURL(_Url);
		}

		#endregion
	}
}
