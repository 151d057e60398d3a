/*
 * Converts between item names in XML and item types: ConvertTo looks up the item by name, logs its
 * type and returns it, and ConvertBack returns the item's name for a type.
 */
using System;
using UnityEngine;
using Lanvovio.Mobile.UI.Converter;

namespace Evolution.IndianHunter.GUI
{
    class ItemTypeConverter : IXmlTypeConverter
    {
        public object ConvertTo ( string value, IFormatProvider provider = null ) {
            Debug.Log(ItemLibrary.GetType ( ItemLibrary.GetItem(value) ));
            return ItemLibrary.GetType ( ItemLibrary.GetItem(value) );
        }

        public string ConvertBack ( object value, IFormatProvider provider = null ) {
            return ItemLibrary.GetItem ( ( IH_ItemType )value ).Name;
        }
    }
}
