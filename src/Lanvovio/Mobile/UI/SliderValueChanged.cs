/*
 * Callback for a slider's value change, passing the new and previous values.
 */
using System;

namespace Lanvovio.Mobile.UI
{
	#region EventHandler & Delegate

	public delegate void SliderValueChanged(Slider sender, float value, float oldValue);

	#endregion
}
