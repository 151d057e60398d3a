/*
 * Runs a subclass action once, the first time the GameObject in ToBeTriggeredBy enters this
 * trigger collider. SimpleSwitchRendererOnTrigger's action enables the MeshRenderers under
 * ParentWithChildrenToBeSwitchedOn.
 */
using UnityEngine;

public abstract class SimpleTrigger : MonoBehaviour
{
    public GameObject ToBeTriggeredBy;
    public GameObject ParentWithChildrenToBeSwitchedOn;

    private bool _WasTriggered = false;

    protected abstract void DoTriggerAction(GameObject theTriggerer);

    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (_WasTriggered == false
            && ToBeTriggeredBy != null
            && other != null
            && other.gameObject == ToBeTriggeredBy)
        {
            DoTriggerAction(other.gameObject);
            // The flag is set after the action, so an exception in DoTriggerAction leaves the
            // trigger armed.
            _WasTriggered = true;
        }
    }
}

public class SimpleSwitchRendererOnTrigger : SimpleTrigger
{
    protected override void DoTriggerAction(GameObject theTriggerer)
    {
        if (ParentWithChildrenToBeSwitchedOn != null)
        {
            // GetComponentsInChildren includes the parent's own renderer and, by default, skips
            // inactive objects.
            MeshRenderer[] meshRenderers = ParentWithChildrenToBeSwitchedOn.transform.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer mr in meshRenderers)
            {
                mr.enabled = true;
            }
        }
    }

}
