using UnityEngine;
using Evolution.IndianHunter.Character.NPC;

public class abc : MonoBehaviour
{
    public Vector3 gah;
    public BisonWaypoint wp;
   

// Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

       
        if(Input.GetKeyDown("f"))
        {
        // "f" sends this object's NpcCharacter to the world position gah.
        GetComponent<NpcCharacter>().SetDestination(gah, 1f, 1f);
        Debug.Log("############################################################### TEST");

        }


    }

}
