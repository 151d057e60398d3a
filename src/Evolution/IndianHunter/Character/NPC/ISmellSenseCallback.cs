using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	/// <summary>
	/// Implemented by classes that want to be notified with events
	/// <see cref="SmellSense"/> produces.
	/// </summary>
	public interface ISmellSenseCallback
	{
		/// <summary>
		/// Receives the object that was smelled.
		/// </summary>
		void HasSmelled( GameObject who );
	}
}
