/*
 * An empty sealed class whose sole member is a parameterless constructor.
 */
using System;
using UnityEngine;
using Evolution.IndianHunter.Types;
using Pathfinding;

namespace Evolution.IndianHunter.Character.NPC.AI
{
	public sealed class Memory
	{
		public Memory()
		{
		}
	}
}
