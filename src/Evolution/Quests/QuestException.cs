using System;

namespace Evolution.Quests {
	/// <summary>
	/// Exception that is thrown for all quest related functionality
	/// </summary>
	[Serializable]
	public class QuestException : Exception  {
		public QuestException(){}
		public QuestException(string message) : base(message){}
		public QuestException(string message, System.Exception inner) : base(message, inner) { }
		/// <summary>
		/// The runtime calls this constructor when deserializing the exception; without it,
		/// deserializing a serialized instance fails.
		/// </summary>
		protected QuestException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
