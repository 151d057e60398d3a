/*
 * Loads a prefab from Resources by path and adds an instance of it as a child of the given parent
 * through NGUITools.AddChild.
 */
using UnityEngine;
using Evolution;

public class NGUICreator : MonoBehaviour, INGUIConnection
{
	public GameObject Instantiate(string path, GameObject parent)
	{
		return NGUITools.AddChild (parent, Resources.Load(path) as GameObject);
	}
}
