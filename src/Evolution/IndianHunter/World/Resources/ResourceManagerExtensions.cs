/*
 * Extension helpers for the resource manager: grouping harvestable infos per level, adjusting a
 * level's fauna capacity for an info, and giving each resource type the unit value used in trade
 * and beaver-skin pricing. Missing dictionaries or levels are logged as warnings instead of
 * throwing.
 */
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;

namespace Evolution.IndianHunter.World.Resources
{
	public static class ResourceManagerExtensions
	{
		public static void Add(this Dictionary<LevelID, List<HarvestableInfo>> dict, HarvestableInfo info)
		{
			if (dict != null)
			{
				if (dict.ContainsKey(info.Level))
				{
					dict[info.Level].Add(info);
				}
				else
				{
					// The first info for a level creates that level's list.
					dict.Add(info.Level, new List<HarvestableInfo>());
					dict[info.Level].Add(info);
				}
			}
			else IHDebug.Instance.Log("Trying to Access Not existing Dict ^.-", DebugClass.Warning);
		}

		public static void Remove(this Dictionary<LevelID, List<HarvestableInfo>> dict, HarvestableInfo info)
		{
			if (dict != null)
			{
				if (dict.ContainsKey(info.Level))
				{
					dict[info.Level].Remove(info);
				}
				else
				{
					IHDebug.Instance.Log("Trying to Access Not existing JKey in Dict", DebugClass.Warning);
				}
			}
			else IHDebug.Instance.Log("Trying to Access Not existing Dict ^.-", DebugClass.Warning);
		}

		public static void UpdateForInfo(this Dictionary<LevelID, LevelCapacity> dict, HarvestableInfo info, bool remove = false)
		{
			if (dict != null)
			{
				if (dict.ContainsKey(info.Level))
				{
					if (!remove)
					{
						// Only Fauna changes: taking an info lowers it by the info's Amount, and
						// remove=true gives the amount back.
						dict[info.Level].Fauna -= info.Amount;
					}
					else
					{
						dict[info.Level].Fauna += info.Amount;
					}
				}
				else
				{
					IHDebug.Instance.Log("Trying to Access Not existing JKey in Dict", DebugClass.Warning);
				}
			}
			else IHDebug.Instance.Log("Trying to Access Not existing Dict ^.-", DebugClass.Warning);
		}

		public static float GetValue(this ResourceType type)
		{
			// Unit worth of one resource, e.g. one Skin is worth 10 Stone or 100 Wood; unlisted
			// types are worth 0.
			switch (type)
			{
				case ResourceType.Skin:
					return 100;
				case ResourceType.Wood:
					return 1;
				case ResourceType.Food:
					return 2;
				case ResourceType.Iron:
					return 4;
				case ResourceType.Stone:
					return 10;
				case ResourceType.Silex:
					return 1;
				case ResourceType.Obsidian:
					return 1;
				default:
					return 0;
			}
		}
	}
}
