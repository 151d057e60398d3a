using UnityEngine;
using Evolution.IndianHunter.Character.Player;

public class TriggerMount : MonoBehaviour {



    public PlayerCharacterExtensions player;
    public Horse horse;
    public GameObject trigger;


	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update ()
	{
	    // Fires on key release and passes this object to the horse's embark handler.
	    if (Input.GetKeyUp(KeyCode.M))
	    {
	        horse.OnEmbarkButtonClick(this.gameObject);
	    }
	}


}
