/*
 * A popup button for one weapon. A click on the shared "selectedWeaponButton" toggles the popup
 * while the behaviour is active, and a click on the popup makes its weapon the player's selected
 * weapon. The popup closes after 3 seconds, when the selected weapon changes, or when a
 * "weaponContextClicked" GUIINVISIBLE action arrives. Because every instance's click sends that
 * action, one pick closes every open popup. Levels listed in InactiveLevels disable the toggle,
 * and a "weaponcontext" action enables it again.
 */
using System;
using System.Linq;

using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Character.Player;

using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;

using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class WeaponContextBehaviour : BehaviourGenericBase<IHButton>
	{
		private IHButton _Target;

		private IHButton selWeaponButton;
		
		private float _Time;

		private WeaponInfo _Weapon;

		/// <summary>
		/// Only a WeaponInfo is kept, but any non-null item still sets the icon; the icon is
		/// written to _Target, which Initialize sets.
		/// </summary>
		[XmlTypeConverter(typeof(ItemInfoConverter))]
		public ItemInfo Weapon 
		{
			get
			{
				return this._Weapon;
			}
			set
			{
				this._Weapon = value as WeaponInfo;
				if (value != null)
				{
					this._Target.Texture = value.Icon;
				}
			}
		}
		
		/// <summary>
		/// Starts false, so the toggle does nothing until a level finishes loading or a
		/// "weaponcontext" action arrives.
		/// </summary>
		bool active = false;
		
		private string _LevelsString;
		/// <summary>
		/// Parsed like InactiveBehaviour.Levels: semicolon-separated names, each cast to Level.
		/// </summary>
		public string InactiveLevels
		{
			get
			{
				return this._LevelsString;
			}
			set
			{
				this._LevelsString = value;
				var levels = value.Split(';');
				this._InactiveLevels = new Level[levels.Count()];
				for (int i = 0; i < levels.Count(); i++) {
					this._InactiveLevels[i] = (Level) levels[i];
				}
			}
		}
		
		private Level[] _InactiveLevels = null;
		
		protected override void Deinitialize (IHButton target)
		{
			target.Click -= HandleTargetClicked;
			this._Target = null;
			this.selWeaponButton.Click -= this.HandlerSelectedWeaponButtonClicked;
			this.selWeaponButton = null;
			EvoApplication.PlayerCharacterChanged -= new Action<ICharacter>(this.HandlePlayerCharacterChanged);
			StateManager.LevelLoaded -= new Action<Level>(HandleLevelLoaded);
			EvoApplication.ActionChannels ["GUIINVISIBLE"].Remove (this.HandleGUIInvisibleAction);
		}
		
		protected override void Initialize (IHButton target)
		{
			this._Target = target;
			this._Target.Visible = false;
			
			target.Click += HandleTargetClicked;
			// The shared button is looked up by name, so every instance hooks the same control.
			this.selWeaponButton = UIContext.Instance.GetComponent<IHButton>("selectedWeaponButton", true);
			this.selWeaponButton.Click += this.HandlerSelectedWeaponButtonClicked;
			EvoApplication.PlayerCharacterChanged += new Action<ICharacter>(this.HandlePlayerCharacterChanged);
			StateManager.LevelLoaded += new Action<Level>(HandleLevelLoaded);
			EvoApplication.ActionChannels ["GUIINVISIBLE"].Add (this.HandleGUIInvisibleAction);
		}
		
		private void HandleTargetClicked ()
		{
			// The cast requires the current player character to be a PlayerCharacter.
			REFACTOR_LEGACY_TODO.ButtonClicked();
			((PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon = this._Weapon;
			// InactiveBehaviour instances also receive this action, but they react only when their
			// ActionName matches it.
			new ActionData (this, "weaponContextClicked", ActionState.Start).Send ("GUIINVISIBLE");
		}
		
		private void HandleLevelLoaded(Level level)
		{
			if (this._InactiveLevels != null && this._InactiveLevels.Contains(level))
			{
				this.active = false;
			}
			else
			{
				this.active = true;
			}
		}
		
		private void HandlerSelectedWeaponButtonClicked()
		{
			if (this.active)
			{
				REFACTOR_LEGACY_TODO.ButtonClicked();
				if (this._Target.Visible == false)
				{
					// The 3-second timeout is measured from the moment the popup opens.
					this._Time = Time.time;
					this._Target.Visible = true;
				}
				else if (this._Target.Visible == true)
				{
					this._Target.Visible = false;
				}
			}
		}
		
		private void HandleGUIInvisibleAction (ActionData data) {
			if (data.Name == "weaponcontext") {
				this.active = true;
			}
			if (data.Name == "weaponContextClicked") {
				this._Target.Visible = false;
			}
		}
		
		/// <summary>
		/// The subscription to weapon changes moves from the previous player character to the new
		/// one, so only the current player triggers a close.
		/// </summary>
		private void HandlePlayerCharacterChanged(ICharacter oldCharacter)
		{
			if (oldCharacter != null)
			{
				((PlayerCharacter)oldCharacter).SelectedWeaponChanged -= new Action<ItemInfo>(HandleSelectedWeaponChanged);
			}
			if (EvoApplication.PlayerCharacter != null)
			{
				((PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeaponChanged += new Action<ItemInfo>(HandleSelectedWeaponChanged);
			}
		}
		
		/// <summary>
		/// Any change of the selected weapon closes the popup, including a change made by this
		/// popup's own click.
		/// </summary>
		private void HandleSelectedWeaponChanged(ItemInfo info)
		{
			this._Target.Visible = false;
		}
		
		protected override void InternalUpdate()
		{
			// This check runs whether or not the behaviour is active; for example, a popup opened
			// at time 20 is hidden once the time passes 23.
			if (Time.time - this._Time > 3)
			{
				this._Target.Visible = false;
			}
		}
	}
}
