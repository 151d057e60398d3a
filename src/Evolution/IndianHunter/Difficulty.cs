/*
 * Holds three difficulty presets (easy, normal, hard) and the player's saved choice among them.
 * The Stats dictionary is built on first access by LoadDifficulty, which fills it from the list
 * that GetDefaultXMLFile builds in code, keyed by each entry's Stage. Chosen reads the stage
 * number stored in PlayerPrefs under "DIFFICULTY" and looks it up in Stats, falling back to normal
 * when nothing is stored. Setting Chosen updates the "difficultyTextBlock" label and saves the
 * stage back to PlayerPrefs, so the next read returns the new stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using System.Xml.Serialization;
using Evolution.IndianHunter.Types;
using Evolution.Common;

namespace Evolution.IndianHunter
{
    /// <summary>
    /// Difference in game stats
    /// </summary>
    [System.Serializable]
    public struct DifficultyStats
    {
        /// <summary>
        /// Stage is the dictionary key used by LoadDifficulty and the number Chosen saves. In the
        /// default table, Previous and Next form a cycle, so Next of hard is easy and Previous of
        /// easy is hard.
        /// </summary>
        public DifficultyStages Stage;
        public DifficultyStages Previous;
        public DifficultyStages Next;
        /// <summary>
        /// In the default table, normal holds 1 for these factors except MovementNoise, which is
        /// 1.2. Easy sits lower and hard higher, except TimeAdjustment, which runs 1.5, 1 and .9
        /// from easy to hard.
        /// </summary>
        public float SeeSense;
        public float HearSense;
        public float SmellSense;
        public float WindDeviation;
        public float HealthPoints;
        public float HighScoreFactor;
        public float MovementNoise;
        public float TimeAdjustment;


        /// <summary>
        /// Show difficulty
        /// </summary>
        public override string ToString()
        {
            return
                "Stage: " + Stage + "\n" +
                "Previous Stage: " + Previous + "\n" +
                "Next Stage: " + Next + "\n" +
                "SeeSense Value: " + SeeSense + "\n" +
                "HearSense Value: " + HearSense + "\n" +
                "SmellSense Value: " + SmellSense + "\n" +
                "WindDeviation: " + WindDeviation + "\n" +
                "HighscoreFactore: " + HighScoreFactor + "\n" +
                "HP: " + HealthPoints + "\n" +
                "Noise: " + MovementNoise + "\n" +
                "Timer: " + TimeAdjustment + "\n";
        }
    }


    /// <summary>
    /// Level Difficulty
    /// </summary>
    public static class Difficulty
    {
        // Stat containers
        private static DifficultyStats m_chosen;
        private static Dictionary<DifficultyStages, DifficultyStats> m_Stats;


        // *** Properties ***
        /// <summary>
        /// Chosen Stat
        /// </summary>
        public static DifficultyStats Chosen
        {
            get
            {
                // The default of -1 means no difficulty has been saved yet.
                int stage = PlayerPrefs.GetInt("DIFFICULTY", -1);

                // With nothing saved, normal is used but not written back, so the stored value
                // stays absent until the setter runs.
                if (stage < 0)
                {
                    m_chosen = Stats[DifficultyStages.IH_DIFF_NORMAL];
                }
                else
                {
                    // A saved number that matches none of the three stages makes the dictionary
                    // indexer throw KeyNotFoundException.
                    m_chosen = Stats[(DifficultyStages)stage];
                }

                // m_chosen is rebuilt from PlayerPrefs on every read. A value set with edited
                // fields therefore comes back as the table entry for its Stage.
                return m_chosen;
            }
            set
            {
                m_chosen = value;

                // The label's text key becomes the stage name, for example "IH_DIFF_HARD".
                TextBlock difficultyText = UIContext.Instance.GetComponent<TextBlock>("difficultyTextBlock", true);
                difficultyText.TextKey = m_chosen.Stage.ToString();

                // Stored as the enum's integer, which the getter casts back.
                PlayerPrefs.SetInt("DIFFICULTY", (int)m_chosen.Stage);
                PlayerPrefs.Save();
            }
        }


        /// <summary>
        /// Current difficulty stats
        /// </summary>
        public static Dictionary<DifficultyStages, DifficultyStats> Stats
        {
            get
            {
                // Built once on first access; later reads reuse the same dictionary.
                if (m_Stats == null)
                {
                    LoadDifficulty();
                }

                return m_Stats;
            }
        }


        /// <summary>
        /// Load difficulty
        /// </summary>
        private static void LoadDifficulty()
        {
			new XmlSerializer(typeof(List<DifficultyStats>));
			Resources.Load(DifficultyXMLFilePath, typeof(TextAsset));
			
			var xmlFile = GetDefaultXMLFile();

			// Add throws ArgumentException when two entries share a Stage, so every preset in the
			// list needs its own stage.
			m_Stats = new Dictionary<DifficultyStages, DifficultyStats>();

			foreach (var item in xmlFile)
			{
				m_Stats.Add(item.Stage, item);
			}   
		}


        /// <summary>
        /// Return the default difficulty stats
        /// </summary>
        private static List<DifficultyStats> GetDefaultXMLFile()
        {
        	var stats = new List<DifficultyStats>();
        	
        	stats.Add(new DifficultyStats { 
        		Stage = DifficultyStages.IH_DIFF_EASY, 
        		Previous = DifficultyStages.IH_DIFF_HARD,
        		Next = DifficultyStages.IH_DIFF_NORMAL, 
        		SeeSense = .5f, 
        		HearSense = .5f, 
        		SmellSense = .5f, 
        		WindDeviation = .5f, 
        		HealthPoints = .5f, 
        		HighScoreFactor = .66f,
				TimeAdjustment = 1.5f,
				MovementNoise = .9f
			});
			
        	stats.Add(new DifficultyStats { 
        		Stage = DifficultyStages.IH_DIFF_NORMAL, 
        		Previous = DifficultyStages.IH_DIFF_EASY,
        		Next = DifficultyStages.IH_DIFF_HARD, 
        		SeeSense = 1, 
        		HearSense = 1, 
        		SmellSense = 1, 
        		WindDeviation = 1, 
        		HealthPoints = 1, 
        		HighScoreFactor = 1,
				TimeAdjustment = 1,
				MovementNoise = 1.2f
			});
			
        	stats.Add(new DifficultyStats { 
        		Stage = DifficultyStages.IH_DIFF_HARD, 
        		Previous = DifficultyStages.IH_DIFF_NORMAL,
        		Next = DifficultyStages.IH_DIFF_EASY, 
        		SeeSense = 1.5f, 
        		HearSense = 1.5f, 
        		SmellSense = 1.5f, 
        		WindDeviation = 1.5f, 
        		HealthPoints = 1.5f, 
        		HighScoreFactor = 1.33f,
				TimeAdjustment = .9f,
				MovementNoise = 1.5f
			});

			return stats;
        }
    
        private static string DifficultyXMLFilePath	= "Difficulty";
    }
}
