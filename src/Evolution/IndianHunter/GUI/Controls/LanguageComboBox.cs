/*
 * Turns a semicolon-separated language list into the entries of a flag-and-name combo box,
 * preselects the entry matching StateManager.Language, and keeps a name-to-language map so a
 * chosen entry's text can be turned back into a SystemLanguage. Setting Values rebuilds the list,
 * the selection and the map together, and GetLanguageFromName reads only that map, so it finds
 * nothing until Values has been set.
 */
using System;
using System.Collections.Generic;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
    public class LanguageComboBox:ComboBox
    {
        private string _Values;

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public string Values
        {
            get
            {
                return _Values;
            }
            set
            {
                dict = new Dictionary<string, SystemLanguage>();
                // Each entry is "number,name": the number is cast to SystemLanguage and the name
                // becomes the entry's label and map key, so an entry without a comma or with a
                // non-numeric first part makes this setter throw.
                string[] langsSplit = value.Split(';');
                comboBoxList = new GUIContent[langsSplit.Length];
                int index = 0;
                foreach (string lang in langsSplit)
                {
                    string[] keyValue = lang.Split(',');
                    SystemLanguage systemLanguage = (SystemLanguage)int.Parse(keyValue[0]);
                    Texture2D flag = GetLanguageFlagIcon(systemLanguage);
                    // When several entries match the current language, the last one wins both the
                    // selected index and the button content.
                    if (systemLanguage == StateManager.Language)
                    {
                        selectedItemIndex = index;
                        buttonContent = new GUIContent(flag, keyValue[1]);
                    }
                    // The map keeps only the first name given for a language; for "x,A;x,B" both
                    // entries are listed, but only A resolves back to language x.
                    if (!dict.ContainsValue(systemLanguage))
                    {
                        dict.Add(keyValue[1], systemLanguage);
                    }
                    comboBoxList[index] = new GUIContent(flag, keyValue[1]);
                    index++;
                }
                _Values = value;
            }
        }
        private Dictionary<string, SystemLanguage> dict = new Dictionary<string, SystemLanguage>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Evolution.IndianHunter.GUI.Controls.LanguageComboBox"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        public LanguageComboBox(string name) : base(name)
        {
        }
        
        /// <summary>
        /// Looks a name up in the map filled by Values; the name must match an entry label exactly.
        /// </summary>
        public SystemLanguage GetLanguageFromName(string name)
        {
            SystemLanguage lang = SystemLanguage.Unknown;
            dict.TryGetValue(name, out lang);
            return lang;
        }
        
        /// <summary>
        /// Maps the supported languages to flag textures loaded from Resources under Languages/;
        /// any other language gets a fresh blank 1x1 texture so the entry still has an image.
        /// </summary>
        private Texture2D GetLanguageFlagIcon(SystemLanguage lang)
        {
            string textureName = string.Empty;
            switch (lang)
            {
                case SystemLanguage.Chinese:
                    textureName = "cn-flag";
                    break;
                    
                case SystemLanguage.Dutch:
                    textureName = "nl-flag";
                    break;
                    
                case SystemLanguage.English:
                    textureName = "en-flag";
                    break;
                    
                case SystemLanguage.French:
                    textureName = "fr-flag";
                    break;
                    
                case SystemLanguage.German:
                    textureName = "de-flag";
                    break;
                    
                case SystemLanguage.Italian:
                    textureName = "it-flag";
                    break;
                    
                case SystemLanguage.Japanese:
                    textureName = "jp-flag";
                    break;
                    
                case SystemLanguage.Polish:
                    textureName = "pl-flag";
                    break;
                    
                case SystemLanguage.Russian:
                    textureName = "ru-flag";
                    break;
                    
                case SystemLanguage.Spanish:
                    textureName = "es-flag";
                    break;
                    
                case SystemLanguage.Turkish:
                    textureName = "tr-flag";
                    break;
                    
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(textureName))
            {
                return Resources.Load(string.Format("Languages/{0}", textureName), typeof(Texture2D)) as Texture2D;
            }
            return new Texture2D(1,1);
        }
    }
}
