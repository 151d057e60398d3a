/*
 * Draws a horizontal slider when the control is wider than tall and a vertical one otherwise,
 * ranging from LowerLimit to UpperLimit, 0 to 1 by default. The value from the GUI is written back
 * through Value, whose setter raises ValueChanged only on a real change, passing the slider, the
 * new value and the old one.
 */
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class Slider : Control
	{
		private float _Value;

		private float _LowerLimit;

		private float _UpperLimit = 1;

		private GUIStyle _SliderStyle;

		private GUIStyle _ThumbStyle;

		private SliderValueChanged _ValueChanged;

		public Slider(string name=null):base(name){
		}

		public float Value
		{
			get { return _Value; }
			set
			{
				// The comparison is exact, and values set from code are not clamped to the limits.
				if(value != _Value)
				{
					float oldValue = _Value;
					_Value = value;
				
					var valueChanged = _ValueChanged;
					if(valueChanged != null)
						valueChanged(this, _Value, oldValue);
				}
			}
		}

		public float LowerLimit
		{
			get { return _LowerLimit; }
			set { _LowerLimit = value; }
		}

		public float UpperLimit
		{
			get { return _UpperLimit; }
			set { _UpperLimit = value; }
		}

		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle Style
		{
			get { return _SliderStyle; }
			set { _SliderStyle = value; }
		}

		[Converter.XmlTypeConverter(typeof(Converter.StyleConverter))]
		public GUIStyle ThumbStyle
		{
			get { return _ThumbStyle; }
			set { _ThumbStyle = value; }
		}

		public event SliderValueChanged ValueChanged
		{
			add { _ValueChanged += value; }
			remove { _ValueChanged -= value; }
		}

		protected override void DrawInternal ()
		{
			Vector2 gpos = GlobalPosition;
			Vector2 size = Size;
			Rect drawPos = new Rect(gpos.x, gpos.y, size.x, size.y);

			// A square control gets a vertical slider, so 40 by 40 draws vertically.
			if(size.x > size.y){
				// Unset styles fall back to the current skin's slider and thumb styles.
				Value = GUI.HorizontalSlider(drawPos, Value, LowerLimit, UpperLimit, Style ?? GUI.skin.horizontalSlider, 
				                             ThumbStyle ?? GUI.skin.horizontalSliderThumb);
			} else {
				Value = GUI.VerticalSlider(drawPos, Value, LowerLimit, UpperLimit, Style ?? GUI.skin.verticalSlider, 
				                           ThumbStyle ?? GUI.skin.verticalSliderThumb);
			}			
		}
	}
}
