/*
 * Lets XML attributes name a SoundSetting: the text is looked up among registered settings,
 * yielding null for an unknown name, and the setting's Name is written back.
 */
using Lanvovio.Mobile.UI.Converter;
using System;
using Evolution.IndianHunter.GUI.Utilities;

namespace Evolution.IndianHunter.GUI.Converter
{
    class SoundSettingConverter:IXmlTypeConverter
    {
        public object ConvertTo(string value, IFormatProvider provider=null)
        {
            var setting = SoundSetting.GetSettings(value);
            return setting;
        }

        public string ConvertBack(object value, IFormatProvider provider=null)
        {
            return ((SoundSetting)value).Name;
        }
    }
}
