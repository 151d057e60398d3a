/*
 * Plays the shared button-click clip at the world origin on every click of the target button, at
 * the current effects volume.
 */
using UnityEngine;

using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class ClickSoundBehaviour : BehaviourGenericBase<Controls.IHButton>
	{
		protected override void Deinitialize (Controls.IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}
		
		protected override void Initialize (Controls.IHButton target)
		{
			target.Click += HandleTargetClicked;
		}
		
		private void HandleTargetClicked ()
		{
			// PlayClipAtPoint creates a temporary source, so no AudioSource has to exist on this
			// object.
			AudioSource.PlayClipAtPoint (IHData.Instance.ButtonClickSound, Vector3.zero, StateManager.EffectsVolume);
		}
	}
}
