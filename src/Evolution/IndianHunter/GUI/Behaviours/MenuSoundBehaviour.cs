/*
 * Plays Setting each time the attached container becomes visible. Initialize subscribes to
 * VisibleChanged and Deinitialize removes that handler.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.GUI.Utilities;


namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class MenuSoundBehaviour : ContainerBehaviourGenericBase<Container, SoundTrack>
	{
        public SoundSetting Setting { get; private set; }

		
		protected override void Deinitialize(Container target)
		{
			target.VisibleChanged -= HandleVisibleChanged;
        }
		
		protected override void Initialize(Container target)
		{
            target.VisibleChanged += HandleVisibleChanged;
        }

        private void HandleVisibleChanged(Control sender, bool value)
        {
            // Becoming hidden plays nothing, and nothing plays while Setting is null. Its setter
            // is private, so only this class can assign it.
            if (value && Setting != null)
            {
                this.Setting.Play();
            }
        }
	}
}
