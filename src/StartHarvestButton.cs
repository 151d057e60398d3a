/*
 * Starts a harvest for ResourceManager's actualInfo when clicked. On success it plays the optional
 * clip and destroys its parent object; otherwise it shows a not-enough-workers alert.
 */
using UnityEngine;
using Evolution.IndianHunter.World.Resources;

public class StartHarvestButton : MonoBehaviour {
    public AudioClip audioClip;
    /// <summary>
    /// Volume and pitch are passed straight to NGUITools.PlaySound.
    /// </summary>
    [Range(0f, 1f)]
    public float volume = 1;
    [Range(0f, 2f)]
    public float pitch = 1;

    void Start ()
    {
        
    }
    
    void Update ()
    {
        
    }
    
    private void OnClick ()
    {
        if(ResourceManager.Instance.StartHarvest(ResourceManager.Instance.actualInfo))
        {
            Debug.Log("Start trying to harvest");
            if(audioClip != null){
                NGUITools.PlaySound(audioClip, volume, pitch);
            }            
            Destroy(transform.parent.gameObject);
        }
        else{
            PopupManager.Instance.Alert("IH_NOTENOUGHWORKER_DESC", "IH_CANTHARVEST_TITLE");
            Debug.Log("Somethings wrong cant harvest");
        }
        
    }

}
