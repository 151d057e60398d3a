using UnityEngine;

/// <summary>
/// Cell showing one resource and an amount, e.g. in a combat message or a cost grid. TexturePath
/// takes the resource name and shows its icon "UI/Resources/&lt;name&gt;_icon" (lower case) on the
/// UITexture; Amount goes to the label.
/// </summary>
public class ResourceViewController : MonoBehaviour
{
	public UITexture Icon;
	public UILabel AmountLabel;

	private string _texturePath = string.Empty;
	private int _amount;

	public string TexturePath
	{
		get { return _texturePath; }
		set
		{
			_texturePath = value;
			if (Icon == null)
				Icon = GetComponentInChildren<UITexture>();
			if (Icon != null)
				Icon.mainTexture = Resources.Load<Texture>("UI/Resources/" + value.ToLower() + "_icon");
		}
	}

	public int Amount
	{
		get { return _amount; }
		set
		{
			_amount = value;
			if (AmountLabel == null)
				AmountLabel = GetComponentInChildren<UILabel>();
			if (AmountLabel != null)
				AmountLabel.text = value.ToString();
		}
	}
}
