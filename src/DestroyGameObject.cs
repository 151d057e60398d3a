/*
 * Destroys the assigned object when clicked, and removes only this component, not its GameObject,
 * when a level starts loading.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
	public GameObject ObjectToDestroy;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	void OnClick()
	{
		if (ObjectToDestroy != null)
		{
			Destroy(ObjectToDestroy);
		}
	}

	void OnLevelLoading()
	{
		Destroy(this);
	}
}
