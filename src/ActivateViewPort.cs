using Evolution.IndianHunter;
using UnityEngine;

/// <summary>
/// Stores two corner transforms and a camera tag; Start, OnEnable and Update have empty bodies.
/// </summary>
public class ActivateViewPort : MonoBehaviour
{
	public Transform TopLeft;
	public Transform BottomRight;
	public string ViewpoertCAmeraTagCameraTag = "EditorCamera";

	// Use this for initialization
	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
