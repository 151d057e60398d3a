using Evolution.IndianHunter.Web;
using UnityEngine;

namespace Evolution.IndianHunter.GUI_Classes
{
    /// <summary>
    /// Won/lost box at the end of the duel result screen. Setting Data fills the bound flags, the
    /// title key and the feathers won from the challenge result.
    /// </summary>
    public class MessageBoxController : MonoBehaviour
    {
        // bound from outside in Editor
        public bool Won = false;
        public bool Lost = false;
        public bool Draw = false;
        public string TitleKey = string.Empty;
        public string Feathers = string.Empty;

        /// <summary>
        /// A positive Resultcounter is a win, a negative one a loss and 0 a draw; the title keys are
        /// the ones of the challenge messages (IH_CHALLENGE_WON / _LOST / _DRAW).
        /// </summary>
        public IHWebserviceManager.ChallengeData Data
        {
            set
            {
                int result = value.Resultcounter;
                Won = result > 0;
                Lost = result < 0;
                Draw = result == 0;

                if (Won)
                    TitleKey = "IH_CHALLENGE_WON";
                else if (Lost)
                    TitleKey = "IH_CHALLENGE_LOST";
                else
                    TitleKey = "IH_CHALLENGE_DRAW";

                Feathers = value.feathers.ToString();
            }
        }
    }
}
