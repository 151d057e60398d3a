/*
 * Orbits this object around the position the target had at start, turning about the downward y
 * axis.
 */
using UnityEngine;



public class MOVIESKRIPT_drehung : MonoBehaviour
{

    public GameObject target;
    public float speedMod;

    private Vector3 point;

// Use this for initialization
    void Start()
    {

        point = target.transform.position;
        transform.LookAt(point);
    }

    // Update is called once per frame
    void Update()
    {

        // At speedMod 1 the turn is 20 degrees per second; two m presses give 0.9, or 18 degrees
        // per second.
        transform.RotateAround(point, new Vector3(0.0f, -1.0f, 0.0f), 20 * Time.deltaTime * speedMod);

        if (Input.GetKeyDown("m"))
        {
            speedMod = speedMod - 0.05f;

        }

        if (Input.GetKeyDown("b"))
        {
            speedMod = 0;
        }

    }

}
