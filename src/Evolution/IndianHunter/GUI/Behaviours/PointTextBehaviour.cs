/*
 * Spawns textPrefab at (textX, textY) each time points are earned, labelled with the sign and the
 * magnitude scaled by the chosen difficulty's high-score factor.
 */
using System;

using UnityEngine;

using Evolution.Components.Character.Quests.Conditions;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class PointTextBehaviour :  MonoBehaviour 
	{
		public float textX = 0.5f;
		public float textY = 0.6f;
		/// <summary>
		/// Legacy GUIText reads its position in viewport units, so 0.5 and 0.6 place the text near
		/// the screen centre.
		/// </summary>
		public GameObject textPrefab;
	
		private void Awake () 
		{
			StateManager.LevelStates.PointsEarned += new Action<Int32>(this.HandlePointsEarned);
		}

		private void HandlePointsEarned (Int32 points)
		{
			Debug.Log("Points");
			string sign = "+";
			
			// A negative amount shows as a minus sign and its magnitude; for example -40 with a
			// factor of 1.5 shows "- 60", and the cast truncates any fraction.
			if(points < 0) {
				points *= -1;
				sign = "-";
			}

			GameObject txt = (GameObject) GameObject.Instantiate(textPrefab, new Vector3(textX, textY, 0), Quaternion.identity);
			if(txt.GetComponent<GUIText>() != null) {
				txt.GetComponent<GUIText>().text = sign + " " + (int) (points * Difficulty.Chosen.HighScoreFactor);
			}
			
		} 
	}
}
