/*
 * Loads text entries in "key=value" line form into one shared lookup table and returns them by
 * exact key or by key prefix. The single instance is created on first GetInstance call.
 * LoadFromStream replaces all entries and then raises LanguageChanged, so subscribers can re-read
 * their texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvovio {
    public class LanguageDictionary {
        private event Action _LanguageChanged;
        public event Action LanguageChanged {
            add { _LanguageChanged += value; }
            remove { _LanguageChanged -= value; }
        }

        private static LanguageDictionary _Instance;

        private LanguageDictionary() {} 

        public static LanguageDictionary GetInstance() {
            if (_Instance == null) {
                _Instance = new LanguageDictionary ();
            }

            return _Instance;
        }

        private Dictionary<String, String> _Texts = new Dictionary<String, String>();

        public void LoadFromStream(MemoryStream stream) {
            _Texts.Clear();

            TextReader textReader = new StreamReader(stream);
            String line = null;
			
            while ((line = textReader.ReadLine()) != null) {
                // The split stops at the first '=', so values may contain '='; for example "a=b=c"
                // gives key "a" and value "b=c".
                String[] parts = line.Split(new String[]{ "=" }, 2, StringSplitOptions.None);
                
                if (parts.Length == 2) {
                    // When a key repeats, the first occurrence is kept and later ones are only
                    // logged.
                    if (!_Texts.ContainsKey(parts[0])) {
                        _Texts.Add (parts[0], parts[1].Replace("#n", Environment.NewLine));
                    } else {
                        Debug.Log ("LanguageDict - Line: " + line + "already in the dictionary!");
                    }
                } else {
                	// Lines without any '=', including blank lines, are logged and skipped.
                	Debug.Log ("LanguageDict - Line: " + line + " is not valid");
                }
            }

            // we trigger the event.
            if (_LanguageChanged != null) _LanguageChanged();

            // Closing the StreamReader also closes the passed MemoryStream.
            textReader.Close();
        }

        public String GetText(String key) {
        	String text;
        	_Texts.TryGetValue(key, out text);
			
            // An unknown key returns null instead of throwing; callers must handle null.
            if (text == null) {
                Debug.Log("key does not exist: " + key);
            }
        	return text;
        }
        
        public String[] GetKeys(String prefix) {
			// Matching keys come back sorted, independent of file order.
			IOrderedEnumerable<String> enumerable = from t in _Texts.Keys where t.StartsWith(prefix) && _Texts[t] != null orderby t select t;
        	String[] keys = new String[enumerable.Count()];
			int i = 0;
			foreach (String k in enumerable) {
				keys[i] = k;
				i++;
			}
			
			return keys;
        }
    }
}
