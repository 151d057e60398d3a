/*
 * Computes attribute totals over the items currently owned and caches them by attribute type.
 * CalcAttributeValue asks the crafting manager for each type's current item, sums the Add
 * modifiers of the requested attribute and then multiplies by the Mul modifiers.
 * GetCachedAttributeValue computes only on a cache miss, and Invalidate, which the crafting
 * manager calls after a crafting change, empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evolution.IndianHunter.World.Items;

namespace Evolution.IndianHunter.World
{
    public class AttributeManager
    {
        public static AttributeManager Instance = new AttributeManager();

        public void Clear()
        {
            Invalidate();
        }

        public void Invalidate()
        {
            attributeValues.Clear();
        }

        public Dictionary<ItemAttributeType, double> attributeValues = new Dictionary<ItemAttributeType, double>();

        /// <summary>
        /// Starts from 0, so an attribute with only Mul modifiers yields 0; for example, Add 2, Add
        /// 3 and Mul 1.5 give (0+2+3)*1.5 = 7.5. Modifiers other than Add and Mul are ignored
        /// because only those two keys exist in the dictionary.
        /// </summary>
        public double CalcAttributeValue(ItemAttributeType type)
        {
            var value = 0.0;

            var items = CraftingManager.Instance.GetAllExistingItems();
            var attributes = new Dictionary<ItemAttributeModifier, List<ItemAttribute>>
            {
                { ItemAttributeModifier.Add, new List<ItemAttribute>() },
                { ItemAttributeModifier.Mul, new List<ItemAttribute>() },
            };

            foreach (var item in items)
            {
                // GetAllExistingItems yields null for a type whose current level has no prototype
                // row.
                if (item == null)
                {
                    continue;
                }
                foreach (var attribute in item.Attributes)
                {
                    if (attribute.Type == type && attributes.ContainsKey(attribute.Modifier))
                    {
                        attributes[attribute.Modifier].Add(attribute);
                    }
                }
            }

            if (type == ItemAttributeType.Noise)
            {
                foreach (var attrib in attributes[ItemAttributeModifier.Mul])
                {
                    UnityEngine.Debug.Log("Attribute: " + attrib.Value);
                }
            }

            value = AddAllAttributes(value, attributes[ItemAttributeModifier.Add]);
            value = MulAllAttributes(value, attributes[ItemAttributeModifier.Mul]);

            // Removing before adding overwrites a stale entry, since Dictionary.Add throws on an
            // existing key.
            if (attributeValues.ContainsKey(type))
            {
                attributeValues.Remove(type);
            }
            attributeValues.Add(type, value);

            return value;
        }

        private double AddAllAttributes(double value, List<ItemAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                value += attribute.Value;
            }

            return value;
        }

        private double MulAllAttributes(double value, List<ItemAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                value *= attribute.Value;
            }

            return value;
        }


        public double GetCachedAttributeValue(ItemAttributeType type)
        {
            if (!attributeValues.ContainsKey(type))
            {
                CalcAttributeValue(type);
            }
            return attributeValues[type];
        }
    }
}
