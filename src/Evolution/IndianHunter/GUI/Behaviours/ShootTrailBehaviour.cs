/*
 * Shows the attached button only while combat mode is on and the current level is not one of the
 * map levels. A click raises the shoot-trail event and briefly shows a "with wind" title. Entering
 * combat briefly shows a "without wind" title. The title is a text block that Initialize creates
 * as a child of the button, and a coroutine hides it after a per-title delay. Every handler
 * dereferences _Target or title, so Initialize must run before any of the three events fire.
 */
using System.Collections;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class ShootTrailBehaviour : BehaviourGenericBase<IHButton>
	{
		/// <summary>
		/// Set in Initialize and cleared in Deinitialize. Deinitialize first removes all three
		/// subscriptions, so the handlers only run while this field is set.
		/// </summary>
		private IHButton _Target;
		private IHTextBlock title;
		private float _StartVisibleTime; 
		/// <summary>
		/// Used for the "IH_WITHOUT_WIND" title. fadeOutTimeNoPreview is used for "IH_WITH_WIND".
		/// </summary>
		private float fadeOutTimePreview = 3.0f;
		private float fadeOutTimeNoPreview = 5.0f;
        private GUIStyle previewStyle;
        private GUIStyle noPreviewStyle;
        private string[] previewKey;
        private string[] noPreviewKey;
		private float _VisibleTime;
		
		public ShootTrailBehaviour(string name = null)
		{
			
		}
		
		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			REFACTOR_LEGACY_TODO.CombatModeChanged -= HandleCombatModeChanged;
            StateManager.LevelLoaded -= HandleLevelLoaded;
			_Target = null;
		}


        /// <summary>
        /// Every level load hides the button until HandleCombatModeChanged shows it again.
        /// </summary>
        private void HandleLevelLoaded(Level obj)
        {
            _Target.Visible = false;
        }

		protected override void Initialize(IHButton target)
		{
			REFACTOR_LEGACY_TODO.CombatModeChanged += HandleCombatModeChanged;
            StateManager.LevelLoaded += HandleLevelLoaded;
			target.Click += HandleTargetClicked;
			_Target = target;
			_Target.Visible = false;
		    // The title sits at (400, 0) with size 200×200 and is added as a child of the button
		    // further down.
		    title = new IHTextBlock();
		    title.VAlign = VerticalAlignment.Top;
		    title.Position = new Vector2(400.0f, 0.0f);
			title.Size = new Vector2(200.0f, 200.0f);
		    // Both styles take font and word wrap from RegularText_18 and use the same padding.
		    // They differ only in text colour.
		    previewStyle = new GUIStyle();
            previewStyle.padding = new RectOffset(65, 30, 47, 30);
            previewStyle.font = IHData.Instance.RegularText_18.font;
            previewStyle.wordWrap = IHData.Instance.RegularText_18.wordWrap;
            previewStyle.normal.textColor = new Color(255 / 256.0f, 1.0f / 256.0f, 1.0f / 256.0f);
            noPreviewStyle = new GUIStyle();
            noPreviewStyle.font = IHData.Instance.RegularText_18.font;
            noPreviewStyle.wordWrap = IHData.Instance.RegularText_18.wordWrap;
            noPreviewStyle.normal.textColor = new Color(1.0f / 256.0f, 1.0f / 256.0f, 255 / 256.0f);
            noPreviewStyle.padding = new RectOffset(65, 30, 47, 30);
			target.AddChild(title);
			_Target.Visible = false;
		}
		
		private void HandleCombatModeChanged(bool combatMode)
		{
            // The title appears on entering combat even on a map level. There the button itself
            // stays hidden, because combatMode is forced to false before it is applied.
            if (combatMode)
		    {
                ShowNoWindPreviewTitle();
		    }
            
            if (StateManager.LevelStates.Level.LevelID == LevelID.Map || StateManager.LevelStates.Level.LevelID == LevelID.MapEasy ||
            StateManager.LevelStates.Level.LevelID == LevelID.MapHard)
            {
                combatMode = false;
            }
		    _Target.Visible = combatMode;
		}
		
		private void HandleTargetClicked()
		{
      // Clicks on Map, MapEasy or MapHard are ignored. Otherwise the "with wind" title shows for 5
      // seconds and then the shoot trail is raised.
      if (StateManager.LevelStates.Level.LevelID == LevelID.Map || StateManager.LevelStates.Level.LevelID == LevelID.MapEasy ||
              StateManager.LevelStates.Level.LevelID == LevelID.MapHard)
      {
          return;
      }
		    ShowWithWindPreviewTitle();
			REFACTOR_LEGACY_TODO.RaiseShootTrail();
		}

        private void ShowNoWindPreviewTitle()
        {
            title.TextKey = "IH_WITHOUT_WIND";
            title.Style = previewStyle; 
            title.Visible = true;
            showTitleForXSeconds(fadeOutTimePreview);
        }

        private void ShowWithWindPreviewTitle()
        {
            title.TextKey = "IH_WITH_WIND";
            title.Style = noPreviewStyle; 
            title.Visible = true;
            showTitleForXSeconds(fadeOutTimeNoPreview);
        }

		/// <summary>
		/// The coroutine runs through TouchManager.Instance.StartCoroutine. For example,
		/// ShowWithWindPreviewTitle passes 5.0, so the title is hidden 5 scaled seconds later.
		/// </summary>
		private void showTitleForXSeconds (float VisibleTime) {
			this._VisibleTime = VisibleTime;
			_StartVisibleTime = Time.timeSinceLevelLoad;
			TouchManager.Instance.StartCoroutine(this.TimeRoutine(_StartVisibleTime));
		}

		/// <summary>
		/// WaitForSeconds reads _VisibleTime when the routine starts and counts scaled time, so the
		/// delay does not advance while Time.timeScale is 0.
		/// </summary>
		private IEnumerator TimeRoutine(float startTimerTime)
		{
			yield return new WaitForSeconds(_VisibleTime);
			title.Visible = false;
		}
    }
}
