using System;
using System.IO;
using Lanvovio;
using UnityEngine;

namespace Evolution
{
	/// <summary>
	/// The application's shared state: the action channels, the player character, the language
	/// and the signal that a level was left.
	/// </summary>
	public static class EvoApplication
	{
		private static readonly ActionChannelCollection _ActionChannels = new ActionChannelCollection();
		private static ICharacter _PlayerCharacter;

		public static ActionChannelCollection ActionChannels { get { return _ActionChannels; } }

		/// <summary>
		/// Raised with the previous character when another one is set.
		/// </summary>
		public static event Action<ICharacter> PlayerCharacterChanged;

		public static event Action LevelLeft;

		public static ICharacter PlayerCharacter
		{
			get { return _PlayerCharacter; }
			set
			{
				if (value != _PlayerCharacter)
				{
					ICharacter oldCharacter = _PlayerCharacter;
					_PlayerCharacter = value;
					if (PlayerCharacterChanged != null) PlayerCharacterChanged(oldCharacter);
				}
			}
		}

		public static LanguageDictionary Language { get { return LanguageDictionary.GetInstance(); } }

		/// <summary>
		/// Loads Resources/Languages/&lt;language&gt; (key=value lines); a language without a file
		/// falls back to English.
		/// </summary>
		public static void LoadLanguage(SystemLanguage language)
		{
			TextAsset text = Resources.Load("Languages/" + language, typeof(TextAsset)) as TextAsset;
			if (text == null)
			{
				text = Resources.Load("Languages/" + SystemLanguage.English, typeof(TextAsset)) as TextAsset;
			}
			Language.LoadFromStream(new MemoryStream(text.bytes));
		}

		public static void TriggerLevelLeft()
		{
			if (LevelLeft != null) LevelLeft();
		}

		/// <summary>
		/// A duration as hours, minutes and seconds, e.g. 3725 gives "01h 02m 05s".
		/// </summary>
		public static string GetTimeStringFromSeconds(int seconds)
		{
			TimeSpan time = TimeSpan.FromSeconds(seconds);
			return string.Format("{0:D2}h {1:D2}m {2:D2}s", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}
