/*
 * A MonoBehaviour whose one click handler has an empty body, so clicking it does nothing.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;

namespace Evolution.IndianHunter.GUI {
	public class UIAuthenticateScreenController : MonoBehaviour {		
		#region Event Handlers

		private void OnClick () 
		{}

		#endregion

    }
}
