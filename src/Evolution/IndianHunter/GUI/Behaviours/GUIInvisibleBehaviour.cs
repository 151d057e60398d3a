/*
 * A toggle button that hides and shows the rest of the GUI. Each click flips the state, sends
 * Start or Stop with a null name on the GUIINVISIBLE channel and swaps the button's own icon.
 * resetButton forces the visible state no matter what the current one is.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	class GUIInvisibleBehaviour : BehaviourGenericBase<Controls.IHButton>
	{
		
		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture VisibleTexture
		{
			get;
			set;
		}
		
		[XmlTypeConverter(typeof(TextureConverter))]
		public Texture InvisibleTexture
		{
			get;
			set;
		}
		
		/// <summary>
		/// False means the GUI is currently shown, so the first click sends Start.
		/// </summary>
		bool invisible = false;
		Controls.IHButton _Target;
		
		protected override void Deinitialize (Controls.IHButton target)
		{
			target.Click -= HandleTargetClicked;
			_Target = null;
		}
		
		protected override void Initialize (Controls.IHButton target)
		{
			target.Click += HandleTargetClicked;
			_Target = target;
		}
		
		void HandleTargetClicked ()
		{
			REFACTOR_LEGACY_TODO.ButtonClicked ();
			if (!invisible) {
				// The null name marks this as a fade request, and InactiveBehaviour treats only
				// null-named actions that way.
				new ActionData (this, null, ActionState.Start).Send ("GUIINVISIBLE");
				_Target.Texture = InvisibleTexture;
				invisible = true;
			} else {
				new ActionData (this, null, ActionState.Stop).Send ("GUIINVISIBLE");
				_Target.Texture = VisibleTexture;
				invisible = false;
			}
		}
		
		/// <summary>
		/// Writes to _Target, so it needs Initialize to have run; it sends Stop even when the GUI
		/// is already visible.
		/// </summary>
		public void resetButton(){
			new ActionData (this, null, ActionState.Stop).Send ("GUIINVISIBLE");
			_Target.Texture = VisibleTexture;
			invisible = false;
		}
	}
}
