/*
 * Contract with two methods: one receives a Unity RaycastHit, the other takes no arguments.
 */
using UnityEngine;

namespace Evolution.IndianHunter.World
{
	public interface IRaycastReceiver
	{
		void ProcessRaycastHit( RaycastHit hit );
		void OnClick();
	}
}
