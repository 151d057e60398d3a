/*
 * Loads a texture from Resources by path for an XML value and writes a texture back as its name.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI.Converter
{
	public class TextureConverter : IXmlTypeConverter
	{
		public object ConvertTo(string value, IFormatProvider provider = null)
		{
			UnityEngine.Object tex = Resources.Load(value);

			// A missing resource is only logged, and null is returned.
			if(tex == null)
			{				
				Debug.Log("Cannot find resource: " + value + " in ");
			}

			return (Texture)tex;
		}
		
		public string ConvertBack(object value, IFormatProvider provider = null)
		{
			return ((Texture)value).name;
		}
		
		public TextureConverter ()
		{
		}
	}
}
