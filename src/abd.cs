/*
 * Places this object in a fixed riding pose under its parent, plays the looping riding clip and
 * enables the RidingAnimationController on ObjectToMountOn.
 */
using UnityEngine;

public class abd : MonoBehaviour
{

    public GameObject horse;
    public GameObject ObjectToMountOnBody;
    public GameObject ObjectToMountOn;

	// Use this for initialization
	void Start () {
	    Mount();
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Reapplying the Mount pose every frame keeps it fixed even when animation or other code
        // moves the transform; the z angle is copied from the world rotation.
        transform.localPosition = new Vector3(1.15f, 0.43f, 0.0f);
        transform.localEulerAngles = new Vector3(270f, 90f, transform.eulerAngles.z);
    }

    public void Mount()
    {

        transform.localPosition = new Vector3(1.15f, 0.43f, 0.0f);
        transform.localEulerAngles = new Vector3(270f, 90f, transform.eulerAngles.z);

        AnimationClip clip = transform.animation.GetClip("riding");
        clip.wrapMode = WrapMode.Loop;
        transform.animation.Play("riding");


        Evolution.IndianHunter.Character.Player.RidingAnimationController ctrl = ObjectToMountOn.GetComponent<Evolution.IndianHunter.Character.Player.RidingAnimationController>();
        ctrl.enabled = true;

    }
}
