/*
 * When ActivateOutlineMaterial is called, replaces the whole material array of this object's
 * MeshRenderer, or else of one found in its children, with OutlineMaterials.
 */
using UnityEngine;

public class PickupOutlineItemRenderer : MonoBehaviour
{
    public Material[] OutlineMaterials;

    public void ActivateOutlineMaterial()
    {
        if(OutlineMaterials != null)
        {
            MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
            if(mr == null)
            {
                mr = gameObject.GetComponentInChildren<MeshRenderer>();
            }

            if(mr != null)
            {
                mr.materials = OutlineMaterials;
            }
        }
    }
}
