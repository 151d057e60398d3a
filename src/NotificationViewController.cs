using Evolution;
using UnityEngine;

public class NotificationViewController : MonoBehaviour
{
	/// <summary>
	/// PopupManager.Alert overwrites both keys; these defaults apply only when nothing sets them.
	/// </summary>
	public string TitleKey = "#TITEL";
	public string AbstractKey = "#ABSTRACT LOREM IPSUM DOLOR SIT AMET";

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
