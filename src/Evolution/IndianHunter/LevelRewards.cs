using System;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
    /// <summary>
    /// Resources a finished level grants for each feather earned above the player's earlier
    /// count. Every level uses the same table.
    /// </summary>
    public class LevelRewards
    {
        /// <summary>
        /// The reward of the first to the fifth feather.
        /// </summary>
        private readonly Dictionary<ResourceType, int>[] _FeatherRewards = new[]
        {
            new Dictionary<ResourceType, int> { { ResourceType.Food, 5 } },
            new Dictionary<ResourceType, int> { { ResourceType.Wood, 5 } },
            new Dictionary<ResourceType, int> { { ResourceType.Skin, 3 } },
            new Dictionary<ResourceType, int> { { ResourceType.Bone, 3 } },
            new Dictionary<ResourceType, int> { { ResourceType.Skin, 2 }, { ResourceType.Bone, 2 } },
        };

        /// <summary>
        /// The summed rewards of feathers prevFeathers+1 to newFeathers, e.g. 2 to 5 gives the
        /// third, fourth and fifth feather's rewards. Empty when no feather was gained.
        /// </summary>
        public Dictionary<ResourceType, int> Get(LevelID level, int prevFeathers, int newFeathers)
        {
            var rewards = new Dictionary<ResourceType, int>();
            int last = Math.Min(newFeathers, _FeatherRewards.Length);

            for (int feather = Math.Max(prevFeathers, 0) + 1; feather <= last; feather++)
            {
                foreach (var reward in _FeatherRewards[feather - 1])
                {
                    int amount;
                    rewards.TryGetValue(reward.Key, out amount);
                    rewards[reward.Key] = amount + reward.Value;
                }
            }

            return rewards;
        }
    }
}
