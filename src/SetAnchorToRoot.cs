using UnityEngine;

public class SetAnchorToRoot : MonoBehaviour {
    public bool AnchorSet = false;

    public SetAnchorToRoot() {
    }

    // Use this for initialization
    void Start() {
        EvoUIHelper.AnchorToRoot(gameObject);
        // Lets other code see that anchoring ran in Start.
        this.AnchorSet = true;
    }

    // Update is called once per frame
    void Update() {

    }
}
