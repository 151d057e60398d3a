/*
 * A coyote variant that flees as soon as it notices a foe, skipping the alert phase and its
 * throttling. On death it adds full progress to the YouDirtyCoyote achievement if that achievement
 * is not complete yet. It shows a popup for each added entry before running the base death
 * handling.
 */
using System.Collections.Generic;
using Evolution.Achievements;
using UnityEngine;
using Lanvovio.Mobile;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.Character.NPC
{
    class CoyoteExtension : AttackBehaviour
    {
        protected override void ReactAsFoeWasNoticed(GameObject foe)
        {
            Flee(_GetFleePoint());
        }

        protected override void Die()
        {
            var achievementProgressMap = new List<KeyValuePair<AchievementIdentifier, double>>();
            
            // The list stays empty once the achievement is complete, so no progress is added and
            // no popup is shown.
            if (!AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.YouDirtyCoyote))
            {
                achievementProgressMap.Add(new KeyValuePair<AchievementIdentifier, double>(AchievementIdentifier.YouDirtyCoyote, (double)100f));
            }

            AchievementManager.Instance.AddAchievementsProgress(achievementProgressMap);

            // trigger popups
            foreach (var achievement in achievementProgressMap)
            {   
                UIContext.Instance.GetComponent<UIStateContainer>("IH:Ingame").AddChild(new AchievementWindow(achievement.Key.ToString()));
            }


            base.Die();
        }
    }
}
