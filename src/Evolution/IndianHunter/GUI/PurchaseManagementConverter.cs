/*
 * Maps XML text to a PurchaseManagementIdentifier by name, ignoring case. Enum.Parse also accepts
 * numeric text and throws on unknown names.
 */
using Evolution.IAP;
using Lanvovio.Mobile.UI.Converter;
using System;

namespace Evolution.IndianHunter.GUI
{
  public class PurchaseManagementConverter : IXmlTypeConverter
  {
    public object ConvertTo(string value, IFormatProvider provider = null)
    {
      return Enum.Parse(typeof(PurchaseManagementIdentifier), value, true);
    }
    public string ConvertBack(object value, IFormatProvider provider = null)
    {
      // Convert the enum value back to its name.
      return value == null ? null : value.ToString();
    }
  }
}
