/*
 * A serializable value pair of a ResourceType and an integer Amount, with public fields.
 */
using System;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter.World
{
	[Serializable]
	public struct ResourceGain
	{
		public ResourceType Type;
		public int Amount;
	}
}
