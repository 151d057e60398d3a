using UnityEngine;
using Evolution.IndianHunter.Character.NPC;


public class MOVIESKRIPT_flee : MonoBehaviour
{
    public GameObject wp;


// Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown("x"))
        {
            // "x" sends this object's NpcCharacter, which must be present, to the waypoint.
            GetComponent<NpcCharacter>().SetDestination(wp.transform.position, 1f, 1f);
            Debug.Log("############################################################### TEST");

        }
    }

}
