/*
 * Maps XML text to an IAPIdentifier by name, ignoring case, and back to the name. Unknown names
 * make Enum.Parse throw, and ConvertBack passes null through.
 */
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile.UI.Converter;
using System;

namespace Evolution.IndianHunter.GUI
{
  public class IAPIdentifierConverter : IXmlTypeConverter
  {
    public object ConvertTo(string value, IFormatProvider provider = null)
    {
      return Enum.Parse(typeof(IAPIdentifier), value, true);
    }
    public string ConvertBack(object value, IFormatProvider provider = null)
    {
      return value == null ? null : value.ToString();
    }
  }
}
