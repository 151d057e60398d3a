/*
 * Converts level names read from XML into LevelID values and back, for the nullable
 * LevelSettings.Level property that names this converter in its attribute. ConvertTo turns the
 * text into a boxed LevelID, or null when the text is not recognised; ConvertBack turns such a
 * value back into its text. Neither method keeps any state.
 */
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile.UI.Converter;
using System;

namespace Evolution.IndianHunter.GUI.Utilities
{
    /// <summary>
    /// Maps XML level names to LevelID values; each name is its enum name.
    /// </summary>
    class LevelIDConverter:IXmlTypeConverter
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "level_01" or "Level_1" reaches the default
        /// branch. A null value also reaches default, because a switch on a null string matches no
        /// case label.
        /// </summary>
        public object ConvertTo(string value, IFormatProvider provider=null)
        {
            switch (value)
            {
                case "Level_01":
                    return LevelID.Level_01;
                case "Level_02":
                    return LevelID.Level_02;
                case "Level_03":
                    return LevelID.Level_03;
                case "Level_04":
                    return LevelID.Level_04;
                case "Level_05":
                    return LevelID.Level_05;
                case "Level_06":
                    return LevelID.Level_06;
                case "Level_07":
                    return LevelID.Level_07;
                case "Level_08":
                    return LevelID.Level_08;
                case "Level_09":
                    return LevelID.Level_09;
                case "Level_10":
                    return LevelID.Level_10;
                case "Level_11":
                    return LevelID.Level_11;
                case "Level_12":
                    return LevelID.Level_12;
                case "Challenge_01":
                    return LevelID.Challenge_01;
                case "Challenge_02":
                    return LevelID.Challenge_02;
                case "Challenge_03":
                    return LevelID.Challenge_03;
                case "Map":
                    return LevelID.Map;
                case "Region_01":
                    return LevelID.Region_01;
                case "Region_02":
                    return LevelID.Region_02;
                case "Region_03":
                    return LevelID.Region_03;
                default:
                    // An unknown name returns null, which the nullable Level property ignores.
                    return null;
            }
        }

        public string ConvertBack(object value, IFormatProvider provider=null)
        {
            // A null value, as from a Level that was never set, gives null instead of a name.
            if (value == null)
            {
                return null;
            }
            // A value of another type, such as a string, makes this unboxing cast throw
            // InvalidCastException.
            LevelID level = (LevelID)value;
            // Mirrors ConvertTo, so every level round-trips to its enum name.
            return level == LevelID.Map ? "Map" : level.ToString();
        }
    }
}
