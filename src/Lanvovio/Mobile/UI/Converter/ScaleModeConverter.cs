/*
 * Converts between text and Unity's ScaleMode; parsing ignores case, so "scaletofit" gives
 * ScaleToFit, and an unknown name makes Enum.Parse throw.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI.Converter
{
	public class ScaleModeConverter : IXmlTypeConverter
	{
		public object ConvertTo(string value, IFormatProvider provider = null)
		{
			return Enum.Parse(typeof(ScaleMode), value, true);
		}
		
		public string ConvertBack(object value, IFormatProvider provider = null)
		{
			return value.ToString ();
		}
		
		public ScaleModeConverter ()
		{
		}
	}
}
