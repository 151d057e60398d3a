using UnityEngine;

public class DifficultyTestScript : MonoBehaviour
{
	private GUIText textObject;

	// Use this for initialization
	private void Start()
	{
		textObject = gameObject.GetComponent<GUIText>();

		DontDestroyOnLoad(this);
	}

	// Update is called once per frame
	private void Update()
	{
		// Shows the chosen difficulty every frame; it needs a GUIText on this object.
		textObject.text = Evolution.IndianHunter.Difficulty.Chosen.ToString();
	}
}
