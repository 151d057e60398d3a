/*
 * Parses and formats a Vector2 as "x;y", or as one number used for both components, using the
 * invariant culture when no provider is given.
 */
using System;
using UnityEngine;
using System.Globalization;

namespace Lanvovio.Mobile.UI.Converter
{
	public class Vector2Converter : IXmlTypeConverter
	{
		public object ConvertTo(string value, IFormatProvider provider = null)
		{
			if (provider == null)
				provider = CultureInfo.InvariantCulture;
			
			if (string.IsNullOrEmpty(value))
				return null;
			
			string[] values = value.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries);
			
			// One number fills both components, so "2.5" gives (2.5, 2.5); empty parts are
			// dropped, so "3;;4" gives (3, 4), and parts after the second are ignored.
			if (values.Length == 1)
			{
				float val = float.Parse(values[0], provider);
				return new Vector2(val, val);
			}
			else
			{
				return new Vector2(float.Parse(values[0], provider),
				                   float.Parse(values[1], provider));
			}
		}
		
		public string ConvertBack(object value, IFormatProvider provider = null)
		{
			if (provider == null)
				provider = CultureInfo.InvariantCulture;
			
			if (!(value is Vector2))
				return null;
			
			return ToString((Vector2)value, provider);
		}
		
		private string ToString(Vector2 vector, IFormatProvider provider)
		{
			// The zero vector formats as null, and equal components collapse to one number, so (2,
			// 2) becomes "2" and (3, 4) becomes "3;4".
			if (vector.x == 0 && vector.y == 0)
				return null;
			
			if (vector.x == vector.y)
				return vector.x.ToString(provider);
			
			return string.Format(provider, "{0};{1}",
			                     vector.x, vector.y);
		}
	}
}
