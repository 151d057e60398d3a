using System;
using System.Collections.Generic;

namespace Evolution
{
	/// <summary>
	/// The action channels by name; a channel is made the first time it is asked for.
	/// </summary>
	public class ActionChannelCollection
	{
		private readonly Dictionary<string, ActionChannel> _Channels = new Dictionary<string, ActionChannel>();

		public ActionChannel this[string channel]
		{
			get
			{
				ActionChannel result;
				if (!_Channels.TryGetValue(channel, out result))
				{
					result = new ActionChannel();
					_Channels.Add(channel, result);
				}
				return result;
			}
		}

		/// <summary>
		/// Hands the action to the handlers of the channel.
		/// </summary>
		public void Invoke(string channel, ActionData data)
		{
			this[channel].Invoke(data);
		}
	}

	/// <summary>
	/// The handlers of one channel, called in the order they were added.
	/// </summary>
	public class ActionChannel
	{
		private readonly List<Action<ActionData>> _Handlers = new List<Action<ActionData>>();

		public void Add(Action<ActionData> handler)
		{
			_Handlers.Add(handler);
		}

		public void Remove(Action<ActionData> handler)
		{
			_Handlers.Remove(handler);
		}

		/// <summary>
		/// Works on a copy, so a handler may add or remove handlers.
		/// </summary>
		public void Invoke(ActionData data)
		{
			foreach (Action<ActionData> handler in _Handlers.ToArray())
			{
				handler(data);
			}
		}
	}
}
