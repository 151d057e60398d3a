/*
 * Maps XML text to a UIState by name, ignoring case, for UI properties read from XML. An unknown
 * name makes Enum.Parse throw ArgumentException.
 */
using Lanvovio.Mobile.UI.Converter;
using System;

namespace Evolution.IndianHunter.GUI
{
  public class UIStateConverter : IXmlTypeConverter
  {
    public object ConvertTo(string value, IFormatProvider provider = null)
    {
      return Enum.Parse(typeof(UIState), value, true);
    }
    public string ConvertBack(object value, IFormatProvider provider = null)
    {
      // Returns the enum value's name as text.
      return value == null ? null : value.ToString();
    }
  }
}
