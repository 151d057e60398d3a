using System.Collections.Generic;
using Evolution;
using UnityEngine;

/// <summary>
/// Shows the tutorial popups that ActivateTutorialTrigger asks for, one at a time under the UI
/// root. The popup's own TUTORIAL_CLOSED action closes it (TutorialViewController.Dismiss does not
/// destroy itself); a popup asked for while another is open waits its turn, and one already
/// open or waiting is not asked for twice.
/// </summary>
public class TutorialPopupManager : MonoBehaviour
{
	private readonly Queue<KeyValuePair<string, GameObject>> _waiting = new Queue<KeyValuePair<string, GameObject>>();
	private GameObject _current;
	private string _currentContent;
	private string _currentPrefabName;

	private void Awake()
	{
		EvoApplication.ActionChannels["TUTORIAL"].Add(OnTutorialAction);
	}

	private void OnDestroy()
	{
		EvoApplication.ActionChannels["TUTORIAL"].Remove(OnTutorialAction);
	}

	/// <summary>
	/// content is the action's argument, the name of the tutorial quest that asked for the popup
	/// ("The infobox argument is this step's own Name"); it becomes the popup's
	/// TutorialIdentifier, so the popup also closes when that quest changes state.
	/// </summary>
	public void AddPopup(string content, GameObject prefab)
	{
		if (prefab == null)
			return;

		// A popup destroyed by other means (level change) counts as closed.
		if (_current != null)
		{
			// The same popup (same content, prefab of the same name) asked for again while it is open
			// or waiting is not shown twice.
			if (IsSame(content, prefab, _currentContent, _currentPrefabName))
				return;
			foreach (KeyValuePair<string, GameObject> waiting in _waiting)
			{
				if (IsSame(content, prefab, waiting.Key, waiting.Value.name))
					return;
			}
			_waiting.Enqueue(new KeyValuePair<string, GameObject>(content, prefab));
			return;
		}

		Show(content, prefab);
	}

	private void Update()
	{
		if (_current == null && _waiting.Count > 0)
		{
			KeyValuePair<string, GameObject> next = _waiting.Dequeue();
			Show(next.Key, next.Value);
		}
	}

	private void Show(string content, GameObject prefab)
	{
		_currentContent = content;
		_currentPrefabName = prefab.name;
		_current = NGUITools.AddChild(EvoUIHelper.GetUIRoot().gameObject, prefab);

		TutorialViewController tutorial = _current.GetComponent<TutorialViewController>();
		if (tutorial != null && !string.IsNullOrEmpty(content))
		{
			tutorial.TutorialIdentifier = content;
		}
	}

	private static bool IsSame(string content, GameObject prefab, string otherContent, string otherPrefabName)
	{
		return content == otherContent && prefab.name == otherPrefabName;
	}

	private void OnTutorialAction(ActionData data)
	{
		if (data.Name != "TUTORIAL_CLOSED")
			return;

		// The closing popup sends itself as the tag; only this manager's own popup is closed here.
		GameObject closed = data.Tag as GameObject;
		if (closed == null || closed != _current)
			return;

		_current = null;
		Destroy(closed);
	}
}
