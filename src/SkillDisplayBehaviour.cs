using System;
using Evolution.IndianHunter.Web;
using UnityEngine;

/// <summary>
/// One skill row of a duel result: Show fills the bound stat key, icon path and both values, makes
/// the row visible and reports who won the skill.
/// </summary>
public class SkillDisplayBehaviour : MonoBehaviour
{
	// bound from outside in Editor
	public string StatKey = string.Empty;
	public string IconTexturePath = string.Empty;
	public string PlayerValue = string.Empty;
	public string OpponentValue = string.Empty;
	public bool PlayerWon = false;
	public bool OpponentWon = false;

	/// <summary>
	/// onResult, when given, gets 1 when the player's value is higher, 0 when the opponent's is,
	/// and -1 for a draw. Key and icon follow StatSelectionViewController: "IH_STAT_" + upper-case
	/// stat and "UI/skill_icons/" + stat + "_icon".
	/// </summary>
	public void Show(IHWebserviceManager.SkillData skill, Action<int> onResult)
	{
		StatKey = "IH_STAT_" + skill.skill.ToString().ToUpper();
		IconTexturePath = "UI/skill_icons/" + skill.skill + "_icon";
		PlayerValue = skill.my.ToString();
		OpponentValue = skill.rival.ToString();

		int result = skill.my > skill.rival ? 1 : (skill.my < skill.rival ? 0 : -1);
		PlayerWon = result == 1;
		OpponentWon = result == 0;

		gameObject.SetActive(true);

		if (onResult != null)
		{
			onResult(result);
		}
	}
}
