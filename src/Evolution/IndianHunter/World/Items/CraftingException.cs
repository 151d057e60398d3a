/*
 * Exception type for crafting errors, created with or without a message.
 */
using System;

namespace Evolution.IndianHunter.World.Items
{
	public class CraftingException : Exception
	{
		public CraftingException(string message)
			: base(message)
		{
		}

		public CraftingException()
		{
		}
	}
}
