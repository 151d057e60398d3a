/*
 * Menu background that loads the scene named by BACKGROUND_LEVEL asynchronously, so a coroutine
 * that iterates Load waits until it finishes.
 */
using System.Collections;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.Preloader
{
    public class HighMemoryBackground : IMenuBackground
    {
        private const string BACKGROUND_LEVEL = "IH_MainMenu";
        
        public Lanvovio.Mobile.IContainer UIParent { get; set; }

        public IEnumerable Load()
        {
            yield return Application.LoadLevelAsync(BACKGROUND_LEVEL);
        }
    }
}
