/*
 * Controls a control's visibility through two separate states. _Active is false on the levels
 * listed in Levels, where the control is hidden. forceInvisible is set while a null-named
 * GUIINVISIBLE Start is in effect, and the control then fades to MinAlpha. A GUIINVISIBLE action
 * whose name equals ActionName reactivates the control, even on a listed level. FixedAlpha makes
 * the control ignore fade requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class InactiveBehaviour : BehaviourGenericBase<Control>
	{
		bool _Active = true;
		private Control _Target;

		/// <summary>
		/// Static, so one value applies to every instance.
		/// </summary>
		public static float MinAlpha = 0.1f;
		
		private string _LevelsString;
		/// <summary>
		/// Semicolon-separated level names, each cast to Level; for example "A;B" gives two
		/// entries.
		/// </summary>
		public string Levels
		{
			get
			{
				return this._LevelsString;
			}
			set
			{
				this._LevelsString = value;
				var levels = value.Split(';');
				this._Levels = new Level[levels.Count()];
				for (int i = 0; i < levels.Count(); i++) {
					this._Levels[i] = (Level) levels[i];
				}
			}
		}
		
		public string ActionName {
			get;
			set;
		}
		
		private Level[] _Levels = null;
		
		protected override void Deinitialize (Control target)
		{
			_Target = null;
			StateManager.LevelLoading -= new Action<Level>(HandleLevelLoading);
			EvoApplication.ActionChannels ["GUIINVISIBLE"].Remove (this.HandleGUIInvisibleAction);
		}
		
		protected override void Initialize (Control target)
		{
			_Target = target;
			// This is the alpha that is restored after a fade or after leaving a listed level.
			_OriginalAlpha = target.Alpha;
			StateManager.LevelLoading += new Action<Level>(HandleLevelLoading);
			EvoApplication.ActionChannels ["GUIINVISIBLE"].Add (this.HandleGUIInvisibleAction);
		}
		
		public void HandleLevelLoading(Level level)
		{
			// With no Levels set, loading a level changes nothing.
			if (this._Levels != null) {
				if (this._Levels.Contains(level)) {
					this._Target.Visible = false;
					_Active = false;
				} else {
					this._Target.Visible = true;
					_Active = true;
					this._Target.Alpha = _OriginalAlpha;
				}
			}
		}
		
		float _OriginalAlpha;
		bool forceInvisible = false;
		
		private void HandleGUIInvisibleAction (ActionData data)
		{
				if (data.Name == null) {
					if (!FixedAlpha) {
						if (data.State == ActionState.Start){
							// A hidden control still records the fade request but keeps its alpha;
							// the alpha is then captured when a named action reactivates it.
							if (_Active) {
								this._OriginalAlpha = _Target.Alpha;
								this._Target.Alpha = MinAlpha;
							}
							forceInvisible = true;
						}
						
						else if (data.State == ActionState.Stop) {
							forceInvisible = false;
							if (_Active) {
								this._Target.Alpha = _OriginalAlpha;
							}
						} else {
							Debug.Log ("unexpected state for invisible gui");
							return;
						}
					}
				} else if ((ActionName != null) && (ActionName == data.Name)) {
					// On a control that was inactive during a fade, the alpha was never saved at
					// Start, so it is saved now, before fading to MinAlpha.
					bool wasActive = _Active;
					_Active = true;
					this._Target.Visible = true;
					if (forceInvisible) {
						if (!wasActive) {
							this._OriginalAlpha = _Target.Alpha;
						}
						this._Target.Alpha = MinAlpha;
					} else {
						this._Target.Alpha = _OriginalAlpha;
					}
				}
		}
		
		bool _fixedAlpha = false;
		
		public bool FixedAlpha
		{
			get
			{
				return _fixedAlpha;
			}
			set
			{
				this._fixedAlpha = value;
			}
		}
	}
	
}
