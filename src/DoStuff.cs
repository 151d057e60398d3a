using UnityEngine;
using Evolution.IndianHunter.Character.NPC;

public class DoStuff : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// Needs an NpcCharacter on this object and sends it to the world origin on start.
		GetComponent<NpcCharacter>().SetDestination(Vector3.zero, 1, 1);
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
