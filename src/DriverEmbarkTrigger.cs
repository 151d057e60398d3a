/*
 * Forwards this object's trigger enter, exit and stay events, each with the other collider, to
 * NotifyObject as OnEmbarkTrigger messages; a missing receiver method on NotifyObject is not an
 * error.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DriverEmbarkTrigger : MonoBehaviour
{
    public GameObject NotifyObject;
    public void OnTriggerEnter(Collider collider)
    {
        NotifyObject.SendMessage("OnEmbarkTriggerEnter", collider,SendMessageOptions.DontRequireReceiver);
    }

    public void OnTriggerExit(Collider collider)
    {
        NotifyObject.SendMessage("OnEmbarkTriggerExit", collider,SendMessageOptions.DontRequireReceiver);
    }

    public void OnTriggerStay(Collider collider)
    {
        NotifyObject.SendMessage("OnEmbarkTriggerStay",collider,SendMessageOptions.DontRequireReceiver);
    }
}
