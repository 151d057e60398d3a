/*
 * Holds the best score per level, reachable by either Level or LevelID, and a running total of
 * those bests.
 */
using UnityEngine;

namespace Evolution.IndianHunter
{
    /// <summary>
    /// Keeps track of the Highscores
    /// </summary>
    public sealed class Highscores
    {
        /// <summary>
        /// One slot per level, all starting at zero, indexed by the level's int value.
        /// </summary>
        private int[] _Scores = new int[Level.Count];

        public int this[Level level]
        {
            get { return _Scores[(int)level]; }

            set
            {
                var old = _Scores[(int)level];
                // Only a higher score is stored and written to PlayerPrefs under IH_SCORE_ plus
                // the level's name; the total grows by the gain, so old 40 and new 70 add 30 to
                // OverallScore.
                if (old < value)
                {
                    PlayerPrefs.SetInt("IH_SCORE_" + ((string)level), value);
                    _Scores[(int)level] = value;
                    OverallScore -= (old - value);
                }
            }
        }

        public int this[Evolution.IndianHunter.Types.LevelID level]
        {
            get { return _Scores[(int)level]; }

            set
            {
                var old = _Scores[(int)level];
                if (old < value)
                {
                    PlayerPrefs.SetInt("IH_SCORE_" + level, value);
                    _Scores[(int)level] = value;
                    OverallScore -= (old - value);
                }
            }
        }

        /// <summary>
        /// Gets the overall score.
        /// </summary>
        /// <value>The score.</value>
        public int OverallScore
        {
            get;
            private set;
        }
    }
}
