/*
 * Opens a popup when a 3D object is hit by a raycast. NotifyHit first calls SetActualInfo on the
 * nearest Harvestable in the parents, then adds myPrefab through EvoUIHelper.
 */
using UnityEngine;
using Evolution.Common;

public class OpenPopUp3DRaycastable : MonoBehaviour {
        
    private Evolution.IndianHunter.World.Resources.HarvestableInfo info;
    public GameObject parent;
    public GameObject myPrefab;        
    public string levelToOpen;

    void Start ()
    {
        // Links the added collider back to this component so that its hits reach NotifyHit.
        RayCastableCollider rayCastableCollider = gameObject.AddComponent<RayCastableCollider>();
        rayCastableCollider.item = this;
    }

    void Update () {
    
    }

    private void OnClick ()
    {

    }

    internal void NotifyHit ()
    {
        transform.GetComponentInParents<Evolution.IndianHunter.World.Resources.Harvestable>().SetActualInfo(); 
        
        if(parent == null){
            GameObject uiRoot = GameObject.FindGameObjectWithTag("2D-UI-Root");
            parent = uiRoot;
        }
        Debug.Log("Clicked");
        
        GameObject g= EvoUIHelper.AddPopup(myPrefab);
    }
}
