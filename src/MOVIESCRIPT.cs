/*
 * Keyboard-driven camera switcher and scene cleaner. Number and letter keys choose one of
 * seventeen assigned camera objects as current, and comma and period activate or deactivate it.
 * Further keys destroy UI and effect objects found by name.
 */
using UnityEngine;

public class MOVIESCRIPT : MonoBehaviour
{

	


	public GameObject cam1;
    public GameObject cam2;
    public GameObject cam3;
    public GameObject cam4;
    public GameObject cam5;
    public GameObject cam6;
    public GameObject cam7;
    public GameObject cam8;
    public GameObject cam9;
    public GameObject cam10;
    public GameObject cam11;
    public GameObject cam12;
    public GameObject cam13;
    public GameObject cam14;
    public GameObject cam15;
    public GameObject cam16;
    public GameObject cam17;
    /// <summary>
    /// Selected camera object; it stays null until a selection key is pressed, and selecting
    /// another one does not deactivate the previous one.
    /// </summary>
    private GameObject current;


// Use this for initialization
void Start () 
    {
     
    }
// Update is called once per frame
    void Update()
    {
        // enable & disable

        if (Input.GetKeyDown(","))
        {
            // The toggle keys are checked before the selection keys, so pressing a selection key
            // and comma in the same frame acts on the previously selected camera.
            current.SetActive(true);
        }
       if (Input.GetKeyDown("."))
        {
            current.SetActive(false);
        }


       if (Input.GetKeyDown("1"))
        {
            current = cam1;
        }

       if (Input.GetKeyDown("2"))
        {
            current = cam2;
        }

       if (Input.GetKeyDown("3"))
       {
            current = cam3;
        }

       if (Input.GetKeyDown("4"))
        {
            current = cam4;
        }

       if (Input.GetKeyDown("5"))
        {
            current = cam5;
        }

       if (Input.GetKeyDown("6"))
        {
            current = cam6;
        }

       if (Input.GetKeyDown("7"))
       {
            current = cam7;
        }

       if (Input.GetKeyDown("8"))
        {
            current = cam8;
        }

       if (Input.GetKeyDown("9"))
        {
            current = cam9;
        }

       if (Input.GetKeyDown("0"))
        {
            current = cam10;
        }

        if(Input.GetKeyDown("r"))
        {
            current = cam11;
        }
        // Key t also selects cam7, the same object as key 7.
        if (Input.GetKeyDown("t"))
        {
            current = cam7;
        }
        if (Input.GetKeyDown("z"))
        {
            current = cam12;
        }
        if (Input.GetKeyDown("u"))
        {
            current = cam13;
        }
        if (Input.GetKeyDown("i"))
        {
            current = cam14;
        }
        if (Input.GetKeyDown("k"))
        {
            current = cam15;
        }
        if (Input.GetKeyDown("j"))
        {
            current = cam16;
            // Moves cam16 to this object's x and z at a fixed height of 1.3, so this view starts
            // wherever the script's object stands when j is pressed.
            cam16.transform.position = new Vector3(transform.position.x, 1.3f, transform.position.z);
        }
        if (Input.GetKeyDown("h"))
        {
            current = cam17;
        }
        if (Input.GetKeyDown("p"))
        {
            // Destroys the first active object found with the name UI.
            Destroy(GameObject.Find("UI"));
        }

        if (Input.GetKeyDown("o"))
        {
            Destroy(GameObject.Find("UI_Ingame"));

            var pos = GameObject.Find("ShootPreview");

            // Empties ShootPreview by destroying every child, walking the indices from the last
            // down to zero.
            for (int i = pos.transform.childCount - 1; i >= 0; i--)
            {
                var go = pos.transform.GetChild(i).gameObject;
                Destroy(go);

            }
            Destroy(GameObject.Find("Blobshadow(Clone)"));
            Destroy(GameObject.Find("ShootTrailTarget(Clone)"));
        }

        if (Input.GetKeyDown("l"))
        {
            Destroy(GameObject.Find("char_child_Riding"));
           
        }

    }

}
