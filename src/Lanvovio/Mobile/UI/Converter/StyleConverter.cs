/*
 * Resolves style names against a static registry that Register fills, and writes a style back as
 * its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvovio.Mobile.UI.Converter
{
	public class StyleConverter : IXmlTypeConverter
	{
		private static Dictionary<string, GUIStyle> _Styles = new Dictionary<string, GUIStyle>();
		
		public object ConvertTo(string value, IFormatProvider provider = null)
		{
			GUIStyle style;
			// An unregistered name returns null rather than throwing.
			_Styles.TryGetValue(value, out style);
			return style;
		}
		
		public string ConvertBack(object value, IFormatProvider provider = null)
		{
			return ((GUIStyle)value).name;
		}
		
		public static void Register(GUIStyle style)
		{
			// Unnamed styles are skipped, and registering a second style under the same name
			// throws from Dictionary.Add.
			if (style != null && !string.IsNullOrEmpty(style.name))
				_Styles.Add(style.name, style);
		}
		
		public StyleConverter ()
		{
		}
	}
}
