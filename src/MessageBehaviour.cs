using System;
using Evolution.Messages;
using UnityEngine;

/// <summary>
/// Popup announcing one new message. A click means the player has seen it: MessageShown is raised,
/// so IHMessageDisplayManager shows the next queued message, and the popup closes.
/// </summary>
public class MessageBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set right after the popup is created, before its Start.
	/// </summary>
	public Message message;

	// bound from outside in Editor
	public string TitleKey = string.Empty;

	private Action _messageShown;

	public event Action MessageShown
	{
		add { _messageShown += value; }
		remove { _messageShown -= value; }
	}

	private void Start()
	{
		if (message != null)
		{
			TitleKey = message.TitleKey;
		}
	}

	private void OnClick()
	{
		Action shown = _messageShown;
		_messageShown = null;
		if (shown != null)
		{
			shown();
		}
		Destroy(gameObject);
	}
}
