/*
 * Moves the object in a wandering drift: each frame it steps along a small random local direction,
 * and each time the timer passes the interval it turns up to 40 degrees about its up axis and
 * picks a new direction.
 */
using UnityEngine;

[System.Serializable]
public class butterfly_fly : MonoBehaviour {

    public Vector3 target;
    public float timer=0;
    public int sec;

    // Use this for initialization
    void Start () {
        target = ResetTarget();
        sec = ResetSec();
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;      
      
        if(timer>sec)
        {
            target= ResetTarget();
            sec = ResetSec();
        }

        // Translate is in local space by default, so the turn made in ResetTarget changes the
        // heading.
        transform.Translate(target*1.3f*Time.deltaTime);
    }

    public Vector3 ResetTarget()
    {        
        transform.Rotate(Vector3.up, Random.Range(-40, 40));
        return new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.15f, 0.15f), Random.Range(-0.3f, 0.3f));
    }
    public int ResetSec()
    {
        timer= 0;
        // Integer Random.Range excludes its maximum, so this returns 1.
        return Random.Range(1, 2);
    }

}
