/*
 * Keeps a localised points text in PointText, rebuilt whenever the level's points or the language
 * change.
 */
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using UnityEngine;

public class PointViewController : MonoBehaviour
{
	public string PointText = "0";

	private int _LastPoints;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	#region Class Members

	void OnDestroy()
	{
		StateManager.LevelStates.PointsChanged -= HandlePlayerPointsChanged; 
		EvoApplication.Language.LanguageChanged -= HandleLanguageChanged;
	}

	void Awake()
	{
		Debug.Log("Awaking in PointViewController");
		// Fills the text for zero before subscribing, so it is set before any change event
		// arrives.
		HandlePlayerPointsChanged(0);
		StateManager.LevelStates.PointsChanged += HandlePlayerPointsChanged;
		EvoApplication.Language.LanguageChanged += HandleLanguageChanged;
	}

	void HandlePlayerPointsChanged(int points)
	{
		Debug.Log("PlayerPoints Changed");
		// Stored so a language switch can rebuild the text with the current count.
		_LastPoints = points;

		PointText = EvoApplication.Language.GetText("TEXT_POINTS") + ": " + points;
		if(points > 50)
		{
		}
	}

	void HandleLanguageChanged()
	{
		HandlePlayerPointsChanged(_LastPoints);
	}
	#endregion
}
