/*
 * Hides this object while the player character is far away. Awake looks the player up under one of
 * two object names and, if one is found, starts a coroutine that checks the distance once a
 * second. Beyond 105 units (CullDistance 100 plus buffer 5), every other MonoBehaviour on the
 * object is disabled and every direct child is deactivated. Within that range they are all turned
 * back on.
 */
using System.Collections;
using UnityEngine;

public class CullGameObject : MonoBehaviour
{
	private GameObject player;
	private bool isShown = true;
	private float CullDistance = 100;
	private float buffer = 5;

	public CullGameObject()
	{
	}

	private void Awake()
	{

		player = GameObject.Find("char_child");
		if (player != null)
			StartCoroutine(checkDistanceAndDoWork());
		else
		{
			player = GameObject.Find("char_child_Riding");
			if (player != null)
				StartCoroutine(checkDistanceAndDoWork());
			else
				Debug.LogWarning("No Player found");
		}
	}

	private IEnumerator checkDistanceAndDoWork()
	{
		while (true)
		{
			var distance = Vector3.Distance(player.transform.position, transform.position);
			if (distance > CullDistance + buffer)
			{
				Show(false);
			}else
			{
				Show(true);
			}

			yield return new WaitForSeconds(1);
		}
	}

	private void Show(bool show)
	{
		// isShown prevents toggling every component and child each second when the state has not
		// changed.
		if (isShown == show) return;

		var scripts = gameObject.GetComponents<MonoBehaviour>();
		foreach (var script in scripts)
		{
			if (script is CullGameObject)
				continue;

			script.enabled = show;
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			Debug.Log("Setting Active");
			transform.GetChild(i).gameObject.SetActive(show);
		}
		isShown = show;
	}
}
