/*
 * Keeps one shared instance per level, map, region and challenge, built once in the static
 * constructor and registered by file name in a static dictionary. Each instance derives its file
 * name, array index and sound key from its LevelID. It converts implicitly to LevelID, int and
 * string, while explicit casts from a string or a LevelID look the instance back up.
 */
namespace Evolution.IndianHunter
{
	using System.Collections.Generic;
	using UnityEngine;
	using Evolution;
	using Preloader;

	using IndianHunter.Types;
	using IndianHunter.GUI.Utilities;

	public class Level
	{
		/// <summary>
		/// Keyed by LevelFileName; this initializer runs before the static constructor body, so the
		/// dictionary already exists when each constructor registers itself.
		/// </summary>
		static Dictionary<string, Level> Levels = new Dictionary<string, Level>();

		public static int Count
		{
			get { return Levels.Count; }
		}

		public static Level Level_01 { get; private set; }
		public static Level Level_02 { get; private set; }
		public static Level Level_03 { get; private set; }
		public static Level Level_04 { get; private set; }
		public static Level Level_05 { get; private set; }
		public static Level Level_06 { get; private set; }
		public static Level Level_07 { get; private set; }
		public static Level Level_08 { get; private set; }
		public static Level Level_09 { get; private set; }
		public static Level Level_10 { get; private set; }
		public static Level Level_11 { get; private set; }
		public static Level Level_12 { get; private set; }

		public static Level Challenge_01 { get; private set; }
		public static Level Challenge_02 { get; private set; }
		public static Level Challenge_03 { get; private set; }

		public static Level Map { get; private set; }

		public static Level Region_01 { get; private set; }
		public static Level Region_02 { get; private set; }
		public static Level Region_03 { get; private set; }

		public LevelID LevelID { get; private set; }
		public int ArrayIndex { get; private set; }
		public string LevelFileName { get; private set; }

		/// <summary>
		/// Not stored on the instance; each read calls LevelSettings.GetSettings with this level.
		/// </summary>
		public LevelSettings LevelSettings
		{
			get { return LevelSettings.GetSettings(this); }
		}

		private string _SoundName;

		/// <summary>
		/// Creates every registered instance, so Count reads 19 once this has run.
		/// </summary>
		static Level()
		{
			Level_01 = new Level(LevelID.Level_01);
			Level_02 = new Level(LevelID.Level_02);
			Level_03 = new Level(LevelID.Level_03);
			Level_04 = new Level(LevelID.Level_04);
			Level_05 = new Level(LevelID.Level_05);
			Level_06 = new Level(LevelID.Level_06);
			Level_07 = new Level(LevelID.Level_07);
			Level_08 = new Level(LevelID.Level_08);
			Level_09 = new Level(LevelID.Level_09);
			Level_10 = new Level(LevelID.Level_10);
			Level_11 = new Level(LevelID.Level_11);
			Level_12 = new Level(LevelID.Level_12);

			Region_01 = new Level(LevelID.Region_01);
			Region_02 = new Level(LevelID.Region_02);
			Region_03 = new Level(LevelID.Region_03);

			Challenge_01 = new Level(LevelID.Challenge_01);
			Challenge_02 = new Level(LevelID.Challenge_02);
			Challenge_03 = new Level(LevelID.Challenge_03);

			Map = new Level(LevelID.Map);
		}

		public override string ToString()
		{
			return string.Format("LevelFileName: {0}, LevelID: {1}", LevelFileName, LevelID);
		}

		/// <summary>
		/// Private, so only the static constructor makes instances. For LevelID.Level_03 the file
		/// name is IH_Level_03, the sound key is IH:Sound:Level_03 and ArrayIndex is the enum's
		/// underlying value; Dictionary.Add throws if two IDs format to the same file name.
		/// </summary>
		private Level(LevelID levelID)
		{
			LevelID = levelID;
			LevelFileName = string.Format("IH_{0}", levelID);
			ArrayIndex = (int)levelID;
			_SoundName = string.Format("IH:Sound:{0}", levelID);

			Levels.Add(LevelFileName, this);
		}

		/// <summary>
		/// Reads a member of level, so converting a null reference throws.
		/// </summary>
		public static implicit operator LevelID(Level level)
		{
			return level.LevelID;
		}

		public static implicit operator int(Level level)
		{
			return level.ArrayIndex;
		}

		public static implicit operator string(Level level)
		{
			return level.LevelFileName;
		}

		/// <summary>
		/// Returns null when no level has exactly that file name, for example a bare enum name
		/// without the IH_ prefix.
		/// </summary>
		public static explicit operator Level(string name)
		{
			Level retVal = null;
			Levels.TryGetValue(name, out retVal);
			return retVal;
		}

		public static explicit operator Level(LevelID levelID)
		{
			Level retVal = null;
			// Rebuilds the key with the same format as the constructor, so the two format strings
			// must stay in step.
			string LevelFileName = string.Format("IH_{0}", levelID);
			Levels.TryGetValue(LevelFileName, out retVal);
			return retVal;
		}
	}
}
