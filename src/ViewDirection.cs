/*
 * Copies the yaw of a head transform onto this object every frame while keeping its own pitch and
 * roll. If no head is assigned, Start searches depth-first from the parent for a node with the
 * given name.
 */
using UnityEngine;
using Evolution;

public class ViewDirection : MonoBehaviour 
{

    public Transform headTurn;


    void Start()
    {

        if (headTurn == null)
        {
            headTurn = search(
                    gameObject.transform.parent,
                    "fx_anml_seesense_C"
                );
            if (headTurn == null)
                Debug.Log("viewdirection not found");
        }
    }



    // Update is called once per frame
    void Update()
    {
        if (headTurn != null)
		{
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, headTurn.eulerAngles.y, transform.eulerAngles.z);
		}
    }

    /// <summary>
    /// Checks the node itself before its children and returns the first match in child order, or
    /// null when no node in the subtree matches.
    /// </summary>
    private Transform search(Transform target, string name)
    {
        if (target.name == name) return target;

        for (int i = 0; i < target.childCount; ++i)
        {
            Transform found = search(target.GetChild(i), name);

            if (found != null) return found;
        }

        return null;
    }
}
