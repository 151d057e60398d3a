/*
 * Destroys the assigned object when this object receives an OnClick message.
 */
using UnityEngine;

class DestroyOnClick : MonoBehaviour
{
	public GameObject ObjectToDestroy;
	void OnClick()
	{
		Destroy(ObjectToDestroy);
	}
}
