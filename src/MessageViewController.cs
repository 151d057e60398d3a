using System;
using Evolution.IndianHunter.Web;
using Evolution.Messages;
using UnityEngine;

/// <summary>
/// One message of the inbox. A click hands the message to OnSelect, which shows it in the detail
/// view, and marks it read locally and on the web service.
/// </summary>
public class MessageViewController : MonoBehaviour
{
	protected Message _message;

	/// <summary>
	/// Set by MessagesViewController for every entry of the list.
	/// </summary>
	public Action<Message> OnSelect;

	// bound from outside in Editor
	public bool IsNew = false;

	public virtual Message Message
	{
		get { return _message; }
		set
		{
			_message = value;
			IsNew = value != null && !value.Read;
		}
	}

	/// <summary>
	/// The message's time stamp, 0 without a message; the inbox sorts the newest first by it.
	/// </summary>
	public int TimeStamp
	{
		get { return _message != null ? _message.TimeStamp : 0; }
	}

	private void OnClick()
	{
		if (_message == null)
		{
			return;
		}

		if (!_message.Read)
		{
			_message.Read = true;
			IsNew = false;
			IHWebserviceManager.Instance.MarkMessageRead(_message.Id, null);
			_message.OnModelChanged();
		}

		if (OnSelect != null)
		{
			OnSelect(_message);
		}
	}
}
