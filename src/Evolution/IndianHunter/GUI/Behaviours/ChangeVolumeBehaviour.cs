/*
 * Binds a slider to either the music or the effects volume in StateManager: Initialize copies the
 * stored volume into the slider, and each later slider change writes the new value back.
 */
namespace Evolution.IndianHunter.GUI.Behaviours
{
	using Lanvovio.Mobile;
	using Lanvovio.Mobile.UI;

	public class ChangeVolumeBehaviour : BehaviourGenericBase<Slider>
	{
		public VolumeTarget Target
		{
			get;
			set;
		}

		protected override void Deinitialize(Slider target)
		{
			target.ValueChanged -= this.HandleValueChanged;
		}

		protected override void Initialize(Slider target)
		{
			// A Target other than Music or Effects leaves the slider's value as it is.
			switch (this.Target)
			{
			case VolumeTarget.Music:
				target.Value = StateManager.MusicVolume;
				break;
			case VolumeTarget.Effects:
				target.Value = StateManager.EffectsVolume;
				break;
			}

			// The handler is attached after the initial value is set, so that assignment never
			// reaches HandleValueChanged.
			target.ValueChanged += this.HandleValueChanged;
		}

		private void HandleValueChanged(Slider sender, float value, float oldValue)
		{
			switch (this.Target)
			{
			case VolumeTarget.Music:
				StateManager.MusicVolume = value;
				break;
			case VolumeTarget.Effects:
				StateManager.EffectsVolume = value;
				break;
			}
		}
	}
}
