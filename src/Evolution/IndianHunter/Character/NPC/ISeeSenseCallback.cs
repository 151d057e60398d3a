using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
	/// <summary>
	/// Implemented by classes that want to be notified with events
	/// <see cref="SeeSense"/> produces.
	/// </summary>
	public interface ISeeSenseCallback
	{
		/// <summary>
		/// Receives the object that was seen.
		/// </summary>
		void HasSeen( GameObject who );
	}
}
