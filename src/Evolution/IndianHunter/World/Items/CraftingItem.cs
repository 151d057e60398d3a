/*
 * Describes one craftable item at a given level, holding its filtered attributes and resource
 * costs from the base class, and builds debug text and localization keys from its type and level.
 */
using Evolution.Components.Character;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
	[Serializable]
	public class CraftingItem : CraftingItemBase
	{
		/// <summary>
		/// Part of both localization keys, so each level of the same type needs its own strings.
		/// </summary>
		public int Level;

		public ItemAttribute[] Attributes;

		/// <summary>
		/// Drops attributes that have NoModifier or NoType, which also changes the caller's list.
		/// It loops over a copy because removing from the list being enumerated would throw.
		/// </summary>
		public void SetAttributes(List<ItemAttribute> attrs)
		{
			foreach (ItemAttribute item in attrs.ToList())
			{
				if (item.Modifier == ItemAttributeModifier.Undefined || item.Type == ItemAttributeType.Undefined)
				{
					attrs.Remove(item);
				}
			}
			// The array is rebuilt from the already-filtered list: three attributes with one
			// Undefined give a length of two.
			Attributes = new ItemAttribute[attrs.Count];
			for (int i = 0; i < attrs.Count; i++)
			{
				Attributes[i] = attrs[i];
			}
		}

		public override string ToString()
		{
			string text = "";
			ItemAttribute[] attributes = Attributes;
			for (int i = 0; i < attributes.Length; i++)
			{
				ItemAttribute itemAttribute = attributes[i];
				// A comma goes only between entries, since the text is still empty before the
				// first one.
				if (text != "")
				{
					text += ", ";
				}
				text += itemAttribute;
			}
			string text2 = "";
			foreach (KeyValuePair<ResourceType, int> item in ResourcesCost)
			{
				if (text2 != "")
				{
					text2 += ", ";
				}
				text2 = text2 + item.Key + "(" + item.Value + ")";
			}
			// The result has two lines: type, level and costs, then the attributes.
			return Type + "(" + Level + ") Costs: " + text2 + "\nAttributes: " + text;
		}

		public override string GetNameKey()
		{
			// The key includes the level: IH_ITEM_<TYPE>_<Level>.
			return $"IH_ITEM_{Type.ToString().ToUpper()}_{Level}";
		}

		public override string GetDescKey()
		{
			// Same key as the name key with a _DESC suffix.
			return $"IH_ITEM_{Type.ToString().ToUpper()}_{Level}_DESC";
		}
	}
}
