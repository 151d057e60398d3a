/*
 * Sends a clan choice to the webservice manager on click. The clan is set as text and stored as a
 * Clan value.
 */
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Web;
using Lanvovio.Mobile;
using System;
using UnityEngine;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class SelectClanBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		private Clan _clan;

		#endregion

		#region Properties

		public string Clan 
		{
			get 
			{
				return _clan.ToString();
			}
			set 
			{
				// Enum.Parse is case-sensitive and throws when the text names no Clan member, so a
				// bad value fails at assignment, not at click.
				_clan = (Clan)Enum.Parse(typeof(Clan), value);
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
			Debug.Log("Selected Clan: " + Clan);
			IHWebserviceManager.Instance.SelectClan(_clan);
		}

		#endregion
	}
}
