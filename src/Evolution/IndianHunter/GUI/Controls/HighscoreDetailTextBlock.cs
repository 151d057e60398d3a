/*
 * Shows a sequence of text keys one page at a time, each with a point value and icon taken from
 * the level state, fading in and advancing on a click or after a timer. Setting TextKeys resets to
 * the first key. Show is an iterator the caller must drive; it can pause the game and then waits
 * until the block is hidden. After the last key, a click raises Closed and hides the block, and
 * loading a level clears the keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.World;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;


namespace Evolution.IndianHunter.GUI.Controls
{
	internal class HighscoreDetailTextBlock : IHButton {
		private float _InternalAlpha;
		private string[] _TextKeys;
		private int _TextKeyPos;
		private int _TextKeyCount;
		private bool _PauseWhenDisplayed;
		float _BlendTime =0.3f;
		float _MaxAlpha = 1.0f;
		
		float _StartVisibleTime;
		
		Image  IconImage;
		
		
		public string [] TextKeys 
		{
			get {
				return (string[])_TextKeys; 
			}
			set {
				//DETERMINING NUMBER OF TEXTKEYS
				_TextKeyCount = value.Count();
				_TextKeys = (string[])value; 
				_TextKeyPos = 0;

				// With no keys, the fade level is zeroed so IsBusy reports false; otherwise the
				// first key is displayed.
				if(_TextKeyCount == 0)
				{
					_InternalAlpha = 0;
				}
				else if(_TextKeyCount>1)
				{
					_TextArea.TextKey = _TextKeys[_TextKeyPos];
				}
				else
				{
					_TextArea.TextKey = _TextKeys[_TextKeyPos];
				}
			}
		}
		
		[XmlTypeConverter(typeof(StyleConverter))]
		public GUIStyle TextStyle 
		{
			get { return Style; }
			set { 
				Style = value; 
				setCloseButtonStyle(value);
			}
		}
		
		public bool IsBusy {
			get { return _InternalAlpha > 0; }
		}
		
		private Action _Closed;
		public event Action Closed {
			add { _Closed += value; }
			remove { _Closed -= value; }
		}
		
		
		
		private IHTextBlock _TextArea;
		
		private IHTextBlock _PointText;
		

		public HighscoreDetailTextBlock(string name=null, float blendTime=0.3f, bool pauseWhenDisplayed=true, float maxAlpha=1) : base(name) {
			
				//Creates the textfield where we display text
				_TextArea = new IHTextBlock();
				_TextArea.HAlign = HorizontalAlignment.CENTER;
				_TextArea.Size = new Vector2(450, 250);
				_TextArea.Position = new Vector2(0,225);
				_TextArea.Style = IHData.Instance.RegularText_16;
				
				
				_PointText = new IHTextBlock();
				_PointText.HAlign = HorizontalAlignment.LEFT;
				_PointText.Size = new Vector2(80, 40);
				_PointText.Position = new Vector2(50,115);
				_PointText.Style = IHData.Instance.PointText_25;
				
				
				IconImage = new Image();
				IconImage.VAlign = VerticalAlignment.TOP;
				IconImage.HAlign = HorizontalAlignment.CENTER;
				IconImage.Size = new Vector2(200, 200);
				IconImage.Position = new Vector2(0,25);
				
				//Init variables
				_PauseWhenDisplayed = pauseWhenDisplayed;
				
				_MaxAlpha = maxAlpha;
				overridingAlpha = true;
				_BlendTime = blendTime;
				
				Click += HandleTextBlockClicked;

			// State Events
			StateManager.LevelLoading += onLevelLoading;
		
			//Add Ui
			this.AddChild(_TextArea);
			this.AddChild(IconImage);
			this.AddChild(_PointText);
			
		}
		
		
		public override void Dispose() {
			StateManager.LevelLoading -= onLevelLoading;
		
			Click -= HandleTextBlockClicked;
			
			base.Dispose();
		}
		

		public void setText()
		{
			// Does nothing once the position is past the last key; a key that is not one of the
			// five known names leaves the previous point text and icon in place.
			if(this._TextKeyPos < this._TextKeyCount)
			{
				if(this._TextKeys[this._TextKeyPos] == "TEXT_DETAIL_HUNT") {
					
					_PointText.Text = StateManager.LevelStates.HuntPoints.ToString();
					IconImage.Texture = (Texture) Resources.Load("UI/hunting-points");
				} else if(this._TextKeys[this._TextKeyPos] == "TEXT_DETAIL_TRACK") {
					
					_PointText.Text = StateManager.LevelStates.TrackPoints.ToString();
					IconImage.Texture = (Texture) Resources.Load("UI/track-points");
					
				} else if(this._TextKeys[this._TextKeyPos] == "TEXT_DETAIL_TIME") {
					
					_PointText.Text = StateManager.LevelStates.TimerPoints.ToString();
					IconImage.Texture = (Texture) Resources.Load("UI/time-points");
					
				} else if(this._TextKeys[this._TextKeyPos] == "TEXT_DETAIL_INFO") {
					
					_PointText.Text = StateManager.LevelStates.FeatherPoints.ToString();
					IconImage.Texture = (Texture) Resources.Load("UI/info-box-points");
					
				} else if(this._TextKeys[this._TextKeyPos] == "TEXT_DETAIL_EQUIP") {
					
					_PointText.Text = StateManager.LevelStates.MiscPoints.ToString();
					IconImage.Texture = (Texture) Resources.Load("UI/equipment-points");
						
			    } else {
	                Console.WriteLine("nope, not defined yet");
                }
			}
			
		}
		
		public void setCloseButtonStyle(GUIStyle style)
		{
			GUIStyle closebuttonStyle = new GUIStyle();
			
				closebuttonStyle.font = style.font;
				closebuttonStyle.wordWrap = style.wordWrap;
				closebuttonStyle.normal.textColor = style.normal.textColor;
		}
		
		/// <summary>
		/// Advances one key and returns false once the position runs past the end: with three keys,
		/// the click on the third moves the position to 3 and returns false. While keys remain, it
		/// restarts the nine-second auto-advance timer and shows the new key.
		/// </summary>
		public bool NextKey()
		{
			bool output = true;
			_TextKeyPos++;
			setText();
				if(_TextKeyPos >= _TextKeyCount)
				{
						output = false;
				}
				else
				{
					
					
					
						
					                _StartVisibleTime = Time.timeSinceLevelLoad;
					    			TouchManager.Instance.StartCoroutine(this.TimeRoutine (_StartVisibleTime));

					    			if(_TextKeyPos != _TextKeyCount-1) {
					    				
					    				var nextText = EvoApplication.Language.GetText(_TextKeys[_TextKeyPos+1]);
					    			}
					
						_TextArea.TextKey = _TextKeys[_TextKeyPos];
						Debug.Log("Act TextKey: " + _TextKeys[_TextKeyPos]);
					
					
				}
				
			return output;
		}
		
		
		
		
		/// <summary>
		/// Returns IEnumerable, so it only runs while a caller iterates it; with no keys it yields
		/// once and shows nothing.
		/// </summary>
		public IEnumerable Show() {
			
			_InternalAlpha = 0;
			
			if(_TextKeyCount>0){
				
				PlaySound2D(_TextKeys[_TextKeyPos]);
				
				Visible = true;

				if (_PauseWhenDisplayed) {
					// Pausing sets timeScale to 0, disables raycast input and sends a PAUSE start
					// action; HandleCloseButtonClicked undoes this.
					Time.timeScale = 0;
						RaycastListener.Instance.Active = false;
					new ActionData(this, "pause", ActionState.Start, null).Send("PAUSE");
				}

				if (_BlendTime == 0) {
					_InternalAlpha = _MaxAlpha;
				} else {
					while (_InternalAlpha < _MaxAlpha) {
						// With timeScale at 0, Time.deltaTime is 0, so the step is floored at
						// 0.03: blendTime 0.3 and maxAlpha 1 add at least 0.1 per frame, finishing
						// within ten frames.
						float deltaTime = Mathf.Max(Time.deltaTime, 0.03f);
						_InternalAlpha += _MaxAlpha/_BlendTime*deltaTime;
						yield return 0;
					}
				}
				
				
				// Each timer carries this start stamp, and a later restart overwrites it, which
				// cancels older timers.
				_StartVisibleTime = Time.timeSinceLevelLoad;
					TouchManager.Instance.StartCoroutine(TimeRoutine (_StartVisibleTime));
				
				
				// The fade level reaches the drawn Alpha only after the loop, capped at _MaxAlpha.
				Alpha = Mathf.Min(_InternalAlpha, _MaxAlpha);
				
				while (Visible) yield return 0;
			}
			
			yield return 0;
		}
		
		public void showTutorial() {
				
				Visible = true;
					    			
					                _StartVisibleTime = Time.timeSinceLevelLoad;
					    			TouchManager.Instance.StartCoroutine(this.TimeRoutine (_StartVisibleTime));
				
		}
		
		
		IEnumerator TimeRoutine(float startTimerTime)
		{
			
			int pauseTime = 9;
			
			yield return new WaitForSeconds(pauseTime);
			
			// After nine seconds, the block advances as if clicked, unless it was hidden or a
			// newer timer replaced this one.
			if (startTimerTime == _StartVisibleTime && Visible) {
				this.HandleTextBlockClicked();
			}
		}
		

		protected override void DrawInternal() {
			
			if(Alpha>0){
				base.DrawInternal();
			}
		}
		
		void HandleCloseButtonClicked()
		{
			Debug.Log("CLoseButtonClickeld");
			REFACTOR_LEGACY_TODO.ButtonClicked();
			this.Visible=false;
			
		
					
			if (_PauseWhenDisplayed) {
				// While the in-game menu is the active UI type, time and raycasts stay paused; the
				// PAUSE end action is still sent.
				if (StateManager.UIType != UIType.IngameMenu) {
					Time.timeScale = 1;
						RaycastListener.Instance.Active = true;
				}
				new ActionData(this, "pause", ActionState.End, null).Send("PAUSE");
			}
			Action a = _Closed;
			if (a != null) a();
		}
		
		void HandleTargetClicked()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked();
			this.NextKey();
		}
		
		/// <summary>
		/// Once NextKey reports the end, Closed is raised before the block is hidden.
		/// </summary>
		void HandleTextBlockClicked()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked();
			
			var running = this.NextKey();
			if(!running)
			{
				Action a = _Closed;
				if (a != null) a();
				this.Visible=false;
			}

		}

		private void PlaySound2D(string key){
			// Loads a clip named after the text key under Sounds; a missing clip is only logged.
			AudioClip audioFile = (AudioClip) Resources.Load("Sounds/"+key);
		if(audioFile != null){
			
			QuestTextPlayer.Instance.PlaySound(audioFile, 0.5f);
				
			} else {
				Debug.Log("audiofile not found: Sounds/"+key);
			}
	    }

	    /// <summary>
	    /// The empty array zeroes the fade level, so the block stops reporting busy across level
	    /// loads.
	    /// </summary>
	    void onLevelLoading(Level level) {
	        Visible = false;
	        TextKeys = new string[0];
	    }

	}
}
