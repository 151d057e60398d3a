/*
 * A clickable text block that steps through an array of text keys. Each click or timer expiry
 * advances to the next key and plays a sound clip named after that key. Show is an iterator that
 * fades the block in, can pause the game while it is displayed, then yields until the block is
 * hidden. showTutorial only shows the block and starts the timer. When the keys run out, Closed is
 * raised and the block hides. A level load clears the keys and hides the block.
 */
using System;
using System.Collections;
using System.Linq;
using Lanvovio.Mobile.UI.Converter;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.Misc;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	internal class MultiTextBlock : IHButton
	{
	    /// <summary>
	    /// Seconds Show takes to fade from 0 to _MaxAlpha. Zero makes the fade instant.
	    /// </summary>
	    private float _BlendTime = 0.3f;

	    private float _MaxAlpha = 1.0f;
		/// <summary>
		/// Drives IsBusy. Show raises it from 0, and an empty TextKeys assignment resets it to 0.
		/// </summary>
		private float _InternalAlpha;
		private string[] _TextKeys;
		/// <summary>
		/// Index of the key on display. It runs from 0 to _TextKeyCount, and reaching _TextKeyCount
		/// means the keys are used up.
		/// </summary>
		private int _TextKeyPos;
		private int _TextKeyCount;
        /// <summary>
        /// Scaled seconds TimeRoutine waits before it advances the block as if clicked.
        /// </summary>
        private int _VisibleTime = 9;
    
		private bool _PauseWhenDisplayed;
	    /// <summary>
	    /// Marks the most recent timer. A TimeRoutine acts only if its own start time still
	    /// matches, so starting a new timer turns earlier ones into no-ops.
	    /// </summary>
	    private float _StartVisibleTime;
		
		public string[] TextKeys
		{
			get
			{
			    return _TextKeys;
			}
		    
			set
			{
				// Enumerable.Count on a null array throws ArgumentNullException, so callers pass
				// an empty array to clear. Assigning restarts at key 0.
				_TextKeyCount = value.Count();			
				_TextKeys = value;
				_TextKeyPos = 0;
				
				// With no keys, IsBusy turns false but TextKey keeps its last value.
				if (_TextKeyCount == 0)
				{
				    _InternalAlpha = 0;
					return;
				}

                if (_TextKeyCount > 0)  
                {
                    TextKey = _TextKeys[_TextKeyPos];
                }
			}
		}
		
		[XmlTypeConverter(typeof(StyleConverter))]
		public GUIStyle TextStyle
		{
			get
			{
			    return Style;
			}
            
			set
            {
                Style = value;
                setCloseButtonStyle(value);
            }
		}
		
		public bool IsBusy
		{
			// True only after Show has raised _InternalAlpha above zero. showTutorial leaves it
			// unchanged.
			get { return _InternalAlpha > 0; }
		}
		
		/// <summary>
		/// Raised by HandleTextBlockClicked once the keys are used up, before the block hides, and
		/// also by HandleCloseButtonClicked.
		/// </summary>
		public event Action Closed;
		
		/// <summary>The constructor the layout parser uses (it looks for ctor(string)).</summary>
		public MultiTextBlock(string name) : this(name, 0.3f) { }

		public MultiTextBlock(string name = null, float blendTime = 0.3f, bool pauseWhenDisplayed = true, float maxAlpha = 1.0f,
                                            int visibleTime = 9) : base(name)
		{    
		    _PauseWhenDisplayed = pauseWhenDisplayed;
			_MaxAlpha = maxAlpha;
		    overridingAlpha = true;
            _VisibleTime = visibleTime;
		    _BlendTime = blendTime;
            // Both subscriptions made here are removed in Dispose.
            Click += HandleTextBlockClicked;
            StateManager.LevelLoading += onLevelLoading;

            
		}

        public override void Dispose()
        {
            StateManager.LevelLoading -= onLevelLoading;
            Click -= HandleTextBlockClicked;
            base.Dispose();
        }
        
        public void setCloseButtonStyle(GUIStyle style)
		{
		    var closeButtonStyle = new GUIStyle();

            closeButtonStyle.font = style.font;
            closeButtonStyle.wordWrap = style.wordWrap;
            closeButtonStyle.normal.textColor = style.normal.textColor;
		}
		
		/// <summary>
		/// Returns false without touching TextKey once the index passes the last key. For example,
		/// with 3 keys at position 2, it moves to 3 and returns false. Otherwise it restarts the
		/// timer, shows the new key and plays its sound.
		/// </summary>
		public bool NextKey()
		{
			var nextKey = true;
			_TextKeyPos++;
			
			if (_TextKeyPos >= _TextKeyCount)
			{
				nextKey = false;
			}
			else
            {  
                _StartVisibleTime = Time.timeSinceLevelLoad;
                TouchManager.Instance.StartCoroutine(this.TimeRoutine(_StartVisibleTime));
                
                if (_TextKeyPos != _TextKeyCount - 1)
				{
					String.IsNullOrEmpty(EvoApplication.Language.GetText(_TextKeys[_TextKeyPos + 1]));
				}

                TextKey = _TextKeys[_TextKeyPos];
                PlaySound2D(_TextKeys[_TextKeyPos]);
			}

            return nextKey;
		}
		
		/// <summary>
		/// As an iterator it does nothing until enumerated, and each yield return 0 is one step for
		/// whatever drives it. With no keys it yields once and ends. With pausing enabled it stops
		/// time, turns off raycasts and sends a PAUSE Enter action before fading.
		/// </summary>
		public IEnumerable Show()
		{
			_InternalAlpha = 0;
			
			if (_TextKeyCount > 0)
			{
				PlaySound2D(_TextKeys[_TextKeyPos]);
                Visible = true;

			    if (_PauseWhenDisplayed)
             {
                 Time.timeScale = 0;
                 RaycastListener.Instance.Active = false;
                 var actionData = new ActionData(this, "pause", ActionState.Enter);
                 actionData.Send("PAUSE");
             }
             
			    if (_BlendTime == 0)
			    {
			        _InternalAlpha = _MaxAlpha;
			    }
			    else
			    {
			        while (_InternalAlpha < _MaxAlpha)
			        {
			            // While paused, Time.deltaTime is 0, so each step uses at least 0.03 s.
			            // For example, with _MaxAlpha 1 and _BlendTime 0.3, each step adds
			            // 1/0.3·0.03 = 0.1, and the fade takes 10 steps.
			            var deltaTime = Mathf.Max(Time.deltaTime, 0.03f);
			            _InternalAlpha += ((_MaxAlpha / _BlendTime) * deltaTime);
			            yield return 0;
			        }
			    }

			    // The display timer starts only after the fade ends. While timeScale is 0 the
			    // WaitForSeconds in TimeRoutine does not run out.
			    _StartVisibleTime = Time.timeSinceLevelLoad;
			    TouchManager.Instance.StartCoroutine(this.TimeRoutine(_StartVisibleTime));

				// Clamps any overshoot from the last fade step. For example, 1.05 becomes 1.0.
				Alpha = Mathf.Min(_InternalAlpha, _MaxAlpha);

			    // Show completes only once the block is hidden, by passing the last key or by a
			    // level load.
			    while (Visible)
				{
				    yield return 0;
				}
			}
			
			yield return 0;
		}
       
        /// <summary>
        /// Shows the block and starts the timer without fading, pausing, playing a sound or
        /// touching IsBusy.
        /// </summary>
        public void showTutorial()
		{
			this.Visible=true;

			_StartVisibleTime = Time.timeSinceLevelLoad;
			TouchManager.Instance.StartCoroutine(this.TimeRoutine(_StartVisibleTime));
		}

		/// <summary>
		/// Acts only when no newer timer has started and the block is still visible. It then
		/// behaves like a click: it advances, or raises Closed and hides.
		/// </summary>
		private IEnumerator TimeRoutine(float startTimerTime)
		{
			yield return new WaitForSeconds(_VisibleTime);
			if (startTimerTime == _StartVisibleTime && Visible)
			HandleTextBlockClicked();
		}

		protected override void DrawInternal()
		{
		    // At Alpha 0 the base drawing is skipped entirely.
		    if (Alpha > 0)
			{
			    base.DrawInternal();
			}
		}

		private void HandleCloseButtonClicked()
		{
		    REFACTOR_LEGACY_TODO.ButtonClicked();
            Visible = false;
			
			// The timeScale and raycasts are restored only when the UI type is not IngameMenu. The
			// PAUSE Exit action is sent either way when pausing is enabled.
			if (_PauseWhenDisplayed)
			{
                if (StateManager.UIType != UIType.IngameMenu) 
                {
                    Time.timeScale = 1;
                    RaycastListener.Instance.Active = true;
                }

			    var actionData = new ActionData(this, "pause", ActionState.Exit);
			    actionData.Send("PAUSE");
			}
	
			if (Closed != null)
			{
				Closed();
			}
		}
		
		private void HandleTargetClicked()
		{
		    REFACTOR_LEGACY_TODO.ButtonClicked();
			NextKey();
		}

		private void HandleTextBlockClicked()
		{
		    REFACTOR_LEGACY_TODO.ButtonClicked();

		    if (!NextKey())
		    {
                if (Closed != null)
                {
                    Closed();
                }

                Visible = false;
            }
		}

		private void PlaySound2D(string key)
		{
            // Loads "Sounds/" plus the key from Resources and plays it at volume 0.5. A missing
            // clip is only logged.
            AudioClip audioFile = (AudioClip)Resources.Load ("Sounds/" + key);

            if (audioFile != null)
            {
               QuestTextPlayer.Instance.PlaySound(audioFile, 0.5f);
            }
            else
            {
               Debug.Log ("audiofile not found: " + "Sounds/" + key);
               return;
            }
		}
        
        /// <summary>
        /// After this, NextKey on the empty array returns false, since 1 &gt;= 0.
        /// </summary>
        private void onLevelLoading(Level level)
        {
            Visible = false;
            TextKeys = new string[0];
        }
	}
}
