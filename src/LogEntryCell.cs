using UnityEngine;

/// <summary>
/// One line of the debug log list (FillDebugList): Item is the logged text, shown on the label.
/// </summary>
public class LogEntryCell : MonoBehaviour
{
	/// <summary>
	/// Falls back to the first UILabel below this object.
	/// </summary>
	public UILabel Label;

	private string _item = string.Empty;

	public string Item
	{
		get { return _item; }
		set
		{
			_item = value;
			if (Label == null)
				Label = GetComponentInChildren<UILabel>();
			if (Label != null)
				Label.text = value;
		}
	}
}
