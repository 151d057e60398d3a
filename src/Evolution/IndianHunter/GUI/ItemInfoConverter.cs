/*
 * Converts between an item name in XML text and the matching ItemInfo from ItemLibrary; converting
 * back writes the item's Name.
 */
using Evolution.Components.Character;
using Evolution.IndianHunter.World.Items;
using Lanvovio.Mobile.UI.Converter;
using System;

namespace Evolution.IndianHunter.GUI
{
    class ItemInfoConverter:IXmlTypeConverter
    {
        public object ConvertTo(string value, IFormatProvider provider=null)
        {
            return ItemLibrary.GetItem(value);
        }

        public string ConvertBack(object value, IFormatProvider provider=null)
        {
            return ((ItemInfo)value).Name;
        }
    }
}
