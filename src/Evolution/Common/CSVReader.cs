using System;
using UnityEngine;

namespace Evolution.Common
{
	/// <summary>
	/// Reads the rows of a CSV text asset from Resources one at a time. Cells are separated by ';'
	/// and are not trimmed; empty lines are skipped.
	/// </summary>
	public class CSVReader
	{
		private readonly string[] _Lines;
		private int _Index;

		/// <summary>
		/// Skips the first line of the file.
		/// </summary>
		public bool SkipHeader { get; set; }

		/// <summary>
		/// Skips lines starting with '#'.
		/// </summary>
		public bool SkipComments { get; set; }

		/// <summary>
		/// Line of the file (from 1) that the last ReadLine returned.
		/// </summary>
		public int LineNumber { get; private set; }

		/// <summary>
		/// Loads Resources/&lt;resourceName&gt; as text; throws if there is no such text asset.
		/// </summary>
		public CSVReader(string resourceName)
		{
			TextAsset asset = Resources.Load(resourceName) as TextAsset;
			if (asset == null)
				throw new ArgumentException("No CSV resource named " + resourceName, "resourceName");

			_Lines = asset.text.Split('\n');
		}

		/// <summary>
		/// The cells of the next row, or null after the last one.
		/// </summary>
		public string[] ReadLine()
		{
			while (_Index < _Lines.Length)
			{
				string line = _Lines[_Index++].TrimEnd('\r');
				LineNumber = _Index;

				if (SkipHeader && LineNumber == 1)
					continue;
				if (line.Trim().Length == 0)
					continue;
				if (SkipComments && line.StartsWith("#"))
					continue;

				return line.Split(';');
			}

			return null;
		}
	}
}
