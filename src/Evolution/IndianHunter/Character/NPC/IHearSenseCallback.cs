using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	/// <summary>
	/// Implemented by classes that want to be notified with events
	/// <see cref="HearSense"/> produces.
	/// </summary>
	public interface IHearSenseCallback
	{
		/// <summary>
		/// Receives the object that was heard.
		/// </summary>
		void HasHeard( GameObject who );
	}
}
