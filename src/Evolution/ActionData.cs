using UnityEngine;
using System;

namespace Evolution 
{
	/// <summary>
	/// Class for running actions within the system
	/// </summary>
	/// <remarks>
	/// Use this class to dispatch information about a Action taking/has taken place to the ActionChannels.
	/// </remarks>
	public class ActionData 
	{


		/// <summary>
		/// Set by Send, so each instance can be dispatched only once.
		/// </summary>
		private bool _HasBeenSent;
		
		/// <summary>
		/// Gets the sender of this action. Can be null.
		/// </summary>
		/// <value>Sender.</value>
		public object Sender { get; private set; }


		/// <summary>
		/// Gets the name of the action.
		/// </summary>
		/// <value>Name of the action.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the state of this action.
		/// </summary>
		/// <value>State.</value>
		public ActionState State { get; private set; }

		/// <summary>
		/// Gets the tag for the action. Can be null.
		/// </summary>
		/// <value>Tag.</value>
		public object Tag { get; private set; }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionData"/> class.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="name">Name.</param>
		/// <param name="state">State.</param>
		/// <param name="tag">Tag.</param>
		public ActionData (object sender, string name, ActionState state = default(ActionState), object tag = null) 
		{
			this.Sender = sender;
			this.Name = name;
			this.State = state;
			this.Tag = tag;
		}


		/// <summary>
		/// Sends the ActionData without a channel. Same as calling Send("DEFAULT").
		/// </summary>
		/// <see cref="ActionChannels"/>
		public void Send(string channel = "DEFAULT")
		{
			// The flag is set before Invoke, so a listener that resends this same instance during
			// dispatch also throws, on any channel.
			if (_HasBeenSent)
			{
				throw new InvalidOperationException("Cannot sent a ActionData twice");
			}
			_HasBeenSent = true;
			EvoApplication.ActionChannels.Invoke(channel, this);
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Evolution.ActionData"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="Evolution.ActionData"/>.</returns>
		public override string ToString() {
			// A null Sender or Tag prints as an empty field.
			return string.Format("[Sender:{0} Name:{1} State:{2} Tag:{3}]", Sender, Name, State, Tag);
		}

	}
}
