/*
 * Interface whose single method receives a Unity GameObject and returns nothing.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Quests.Conditions
{
	public interface INPCDistanceConditionCallback
	{
		void GameObjectReached( GameObject theGameObject );
	}
}
