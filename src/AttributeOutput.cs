/*
 * Mirrors the attribute values held by AttributeManager into a serializable list of name/value
 * pairs, so they can be read in the Inspector. Start fills the list once from the manager's
 * attributeValues. Setting UpdateAttributes makes the next Update rebuild the list from the cached
 * value of every ItemAttributeType. The flag is then cleared, so each request causes exactly one
 * rebuild.
 */
using System.Collections.Generic;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using UnityEngine;

public class AttributeOutput : MonoBehaviour
{
	[System.Serializable]
	public struct AbililtyValuePair
	{
		public string name;
		public double value;
	}

	public List<AbililtyValuePair> abilites = new List<AbililtyValuePair>();
	public bool UpdateAttributes;

	// Use this for initialization
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		foreach (var attribute in AttributeManager.Instance.attributeValues)
		{
			abilites.Add(new AbililtyValuePair() { name = attribute.Key.ToString(), value = (double)attribute.Value });
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if (UpdateAttributes)
		{
			abilites.Clear();
			foreach (var value in System.Enum.GetValues(typeof(ItemAttributeType)))
			{
				abilites.Add(new AbililtyValuePair() { name = value.ToString(), value = (double)AttributeManager.Instance.GetCachedAttributeValue((ItemAttributeType)value) });
			}
			UpdateAttributes = false;
		}
	}
}
