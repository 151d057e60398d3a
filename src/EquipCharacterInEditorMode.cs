using UnityEngine;

/// <summary>
/// Runs in the editor too, so the object faces the target while the scene is edited.
/// </summary>
[ExecuteInEditMode]
public class EquipCharacterInEditorMode : MonoBehaviour 
{

	public Transform target;
	
	// Update is called once per frame
	void Update () 
	{
		if(target)
		{
			transform.LookAt(target);
		}	
	}
}
