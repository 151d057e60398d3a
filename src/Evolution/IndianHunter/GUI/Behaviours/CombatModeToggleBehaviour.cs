/*
 * Turns a button into the combat-mode switch. A click flips the shared CombatMode flag, and the
 * resulting CombatModeChanged event swaps the button texture. The button also hides or shows
 * itself as walk mode changes. Initialize hooks the click and both shared events, and Deinitialize
 * removes all three, so the behaviour must be initialized before any event can reach _Target.
 */
using System.Xml.Serialization;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class CombatModeToggleBehaviour : BehaviourGenericBase<IHButton>
	{
		IHButton _Target;
		Texture _CombatTexture;
		Texture _NormalTexture;
		/// <summary>
		/// Remembers the button's visibility from when walk mode last turned off, so it can be
		/// restored when walk mode turns back on.
		/// </summary>
		bool _WalkModeVisibleState;

		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture CombatTexture
		{
			get { return _CombatTexture; }
			// CombatTexture is the face shown outside combat, so a new texture is applied
			// immediately only when the game is not in combat. NormalTexture mirrors this for
			// combat.
			set
			{
				_CombatTexture = value;
				if (_Target != null && !REFACTOR_LEGACY_TODO.CombatMode)
				{
					_Target.Texture = _CombatTexture;
				}
			}
		}
		
		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture NormalTexture
		{
			get { return _NormalTexture; }
			set
			{
				_NormalTexture = value;
				if (_Target != null && REFACTOR_LEGACY_TODO.CombatMode)
				{
					_Target.Texture = _NormalTexture;
				}
			}
		}

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			_Target = null;
			REFACTOR_LEGACY_TODO.CombatModeChanged -= HandleCombatModeChanged;
		    REFACTOR_LEGACY_TODO.WalkModeChanged -= HandleWalkModeChanged;
		}

		protected override void Initialize(IHButton target)
		{
			_Target = target;
			target.Click += HandleTargetClicked;

			// Starts on CombatTexture whatever the current mode is. Only a later CombatModeChanged
			// event corrects it.
			_Target.Texture = CombatTexture;

			REFACTOR_LEGACY_TODO.CombatModeChanged += HandleCombatModeChanged;
		    REFACTOR_LEGACY_TODO.WalkModeChanged += HandleWalkModeChanged;
		}

		void HandleTargetClicked()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked();

			// Only the flag is flipped here. The texture change arrives through
			// HandleCombatModeChanged.
			REFACTOR_LEGACY_TODO.CombatMode = !REFACTOR_LEGACY_TODO.CombatMode;
		}

		void HandleCombatModeChanged(bool combatMode)
		{
			_Target.Texture = combatMode ? NormalTexture : CombatTexture;
		}

		void HandleWalkModeChanged(bool walkMode)
		{
		    // When walk mode turns off, the current visibility is saved first. The button is then
		    // shown only if the LeapOne upgrade is owned and the level is not Level12Boss, and
		    // hidden otherwise.
		    if (!walkMode)
		    {
                _WalkModeVisibleState = _Target.Visible;
		        
		        if (REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.LeapOne) && StateManager.LevelStates.Level.LevelID != LevelID.Level12Boss)
		        {
     		        _Target.Visible = true;  
		        }
		        else
		        {
		            _Target.Visible = false;
		        }
		    }
		    else
		    {
		        _Target.Visible = _WalkModeVisibleState;
		    }
		}
	}
}
