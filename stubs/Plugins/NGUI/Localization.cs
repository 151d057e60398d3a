// Stand-in for NGUI's static Localization, reading the game's own language files: key=value lines
// in Resources/Languages/<SystemLanguage name>.txt, loaded with Resources.Load as a TextAsset and
// read the way the game's loader (Lanvovio.LanguageDictionary, which this assembly cannot reach)
// reads them: split at the first '=', the first line of a key wins, "#n" is a line break. Refresh
// follows the game's language setting (PlayerPrefs "LANGUAGE", a SystemLanguage number; unset:
// the device language). A language without a file falls back to English, as the game does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> mDictionary;
    static string mLanguage;

    /// <summary>The languages that have a file.</summary>
    public static string[] knownLanguages
    {
        get { return Enum.GetNames(typeof(SystemLanguage)).Where(n => Load(n) != null).ToArray(); }
    }

    /// <summary>The language whose texts Get returns; setting it loads that language's file.</summary>
    public static string language
    {
        get
        {
            if (mLanguage == null) Refresh();
            return mLanguage;
        }
        set { Use(value); }
    }

    /// <summary>The text of the key in the current language; the key itself if it has none.</summary>
    public static string Get(string key)
    {
        if (mDictionary == null) Refresh();
        string text;
        return key != null && mDictionary.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>Loads the language the game is set to.</summary>
    public static void Refresh()
    {
        SystemLanguage game = (SystemLanguage)PlayerPrefs.GetInt("LANGUAGE", (int)SystemLanguage.Unknown);
        if (game == SystemLanguage.Unknown) game = Application.systemLanguage;
        Use(game.ToString());
    }

    static void Use(string name)
    {
        Dictionary<string, string> texts = name == null ? null : Load(name);
        if (texts == null)
        {
            name = SystemLanguage.English.ToString();
            texts = Load(name) ?? new Dictionary<string, string>();
        }
        mLanguage = name;
        mDictionary = texts;
    }

    /// <summary>The language's texts, or null if it has no file.</summary>
    static Dictionary<string, string> Load(string name)
    {
        TextAsset asset = Resources.Load("Languages/" + name, typeof(TextAsset)) as TextAsset;
        if (asset == null || asset.bytes == null) return null;
        var texts = new Dictionary<string, string>();
        using (StringReader reader = new StringReader(asset.text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && !texts.ContainsKey(parts[0])) texts.Add(parts[0], parts[1].Replace("#n", Environment.NewLine));
            }
        }
        return texts;
    }
}
