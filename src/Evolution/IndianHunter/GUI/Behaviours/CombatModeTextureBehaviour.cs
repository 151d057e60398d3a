/*
 * Shows one of two textures on a texture component, depending on the global combat-mode flag. The
 * CombatModeChanged event swaps the texture while the target is attached. Either setter applies
 * its texture at once when the target is attached and the flag matches that texture.
 */
using UnityEngine;

using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class CombatModeTextureBehaviour : BehaviourGenericBase<ITextureComponent>
	{
		private ITextureComponent _Target;
		private Texture _CombatTexture;
		/// <summary>
		/// The converter lets this texture be assigned from XML markup.
		/// </summary>
		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture CombatTexture
		{
			get
			{
				return this._CombatTexture;
			}
			set
			{
				this._CombatTexture = value;
				// Before Initialize the texture is only stored, and it appears at the next
				// combat-mode change.
				if (this._Target != null)
				{
					if (REFACTOR_LEGACY_TODO.CombatMode == true)
					{
						this._Target.SetTexture(this._CombatTexture);
					}
				}
			}
		}

		private Texture _NormalTexture;
		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture NormalTexture
		{
			get
			{
				return this._NormalTexture;
			}
			set
			{
				this._NormalTexture = value;
				if (this._Target != null)
				{
					if (REFACTOR_LEGACY_TODO.CombatMode == false)
					{
						this._Target.SetTexture(this._NormalTexture);
					}
				}
			}
		}

		protected override void Deinitialize (ITextureComponent target)
		{
			this._Target = null;
			REFACTOR_LEGACY_TODO.CombatModeChanged -= this.HandleCombatModeChanged;
		}

		protected override void Initialize (ITextureComponent target)
		{
			this._Target = target;
			REFACTOR_LEGACY_TODO.CombatModeChanged += this.HandleCombatModeChanged;
		}

		private void HandleTargetClicked ()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked();
			REFACTOR_LEGACY_TODO.CombatMode = !REFACTOR_LEGACY_TODO.CombatMode;
		}

		/// <summary>
		/// Subscribed only between Initialize and Deinitialize, which is the span in which _Target
		/// is set.
		/// </summary>
		private void HandleCombatModeChanged (bool combatMode)
		{
			if (combatMode == true) {
				this._Target.SetTexture (this.CombatTexture);
			}
			else {
				this._Target.SetTexture (this.NormalTexture);
			}
		}
	}
}
