using System;

namespace Evolution {
	/// <summary>
	/// Exception that is thrown for all character sheet related functionality
	/// </summary>
	[Serializable]
	public class CharacterSheetException : Exception {
		/// <summary>
		/// Internal constructors mean only this assembly can create this exception, though other
		/// code can still catch it.
		/// </summary>
		internal CharacterSheetException() { }
		internal CharacterSheetException(string message) : base(message) { }
		internal CharacterSheetException(string message, System.Exception inner) : base(message, inner) { }
		protected CharacterSheetException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
