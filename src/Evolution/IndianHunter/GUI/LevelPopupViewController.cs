using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.GUI
{
    /// <summary>
    /// Popup of one map level, opened by LevelButtonBehaviour. Initialize fills the bound name and
    /// description keys and hands the level to the play buttons inside the popup; the stats button
    /// opens the level's best-run stats over it.
    /// </summary>
    public class LevelPopupViewController : MonoBehaviour
    {
        /// <summary>
        /// Popup with a LevelStatsViewController, opened by ShowLevelStats.
        /// </summary>
        public GameObject LevelStatsPrefab;

        // bound from outside in Editor
        [HideInInspector]
        public string LevelNameKey = string.Empty;
        [HideInInspector]
        public string LevelDescKey = string.Empty;

        public LevelID Level { get; private set; }

        /// <summary>
        /// The name key has the form "IH_" + upper-case level, as in LevelStatsViewController.
        /// </summary>
        public virtual void Initialize(LevelID level, string levelDescKey)
        {
            Level = level;
            LevelNameKey = "IH_" + level.ToString().ToUpper();
            LevelDescKey = levelDescKey;

            // As OpenPopup does: the play buttons load this level. Their Start runs after this, so
            // they also set ChallengeHelper.LevelChallengedOn to this level.
            foreach (ButtonLoadSceneBehaviour loadBehaviour in GetComponentsInChildren<ButtonLoadSceneBehaviour>(true))
            {
                loadBehaviour.Scene = level;
            }
        }

        /// <summary>
        /// Bound to the stats button. The stats popup hides this popup until its data arrives and
        /// shows it again on confirm.
        /// </summary>
        public void ShowLevelStats()
        {
            if (LevelStatsPrefab == null)
            {
                Debug.LogError("LEVELPOPUPVIEWCONTROLLER: No level stats prefab set");
                return;
            }

            GameObject statsPopup = EvoUIHelper.AddPopup(LevelStatsPrefab);
            statsPopup.GetComponent<LevelStatsViewController>().Init(Level, gameObject);
        }
    }
}
