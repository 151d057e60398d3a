using UnityEngine;

public class MOVIESCRIPT_STAND : MonoBehaviour
{

	

// Use this for initialization
void Start ()
{
        AnimationClip clip=transform.animation.GetClip("IdleB");
        // Looping the clip makes IdleB repeat instead of stopping after one play.
        clip.wrapMode = WrapMode.Loop;
        animation.Play("IdleB");

    }
// Update is called once per frame
    void Update()
     {   
    }

}
