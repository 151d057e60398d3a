using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this adds no behaviour.
/// </summary>
public class ExpandTable : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
