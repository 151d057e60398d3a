using System;
using Lanvovio;
using UnityEngine;

using Evolution.IndianHunter.World.Resources;

public class CollectHarvestableButtonController : MonoBehaviour { 
    
    
    [Range (0f, 1f)]
    public float volume = 1f;
    
    [Range (0f, 2f)]
    public float pitch = 1f;
    
    public AudioClip audioClip;
	HarvestableInfo _infoToCollect;
	public HarvestableInfo InfoToCollect { set { _infoToCollect = value; } }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Collecting starts only while ResourceManager.isCollecting is false; otherwise the click is
	/// only logged and the button stays.
	/// </summary>
	void OnClick()
	{
		// Start Harvesting if its not happening already
		if (!ResourceManager.isCollecting){
		  Debug.Log("Start trying to collect");
          ResourceManager.Instance.actualInfo = _infoToCollect;
		  ResourceManager.Instance.TryCollect(_infoToCollect);
				
		  // The button destroys itself after one collect attempt, so the same info cannot be sent
		  // twice from it.
		  Destroy (gameObject);

			
		} else {
			Debug.Log("Somethings wrong cant harvest");
		}
				
	}
}
