/*
 * A StateContainer that shows or hides its child objects as the active UI state changes. It does
 * this only for the states listed in CacheStates. A listed state shows the children when it equals
 * this container's own State and hides them otherwise. An unlisted state clears Loaded, so the
 * next matching state only reloads and does not reactivate the children.
 */
using Evolution.IndianHunter.Web;
using UnityEngine;

public class CachedMultiStateContainer : StateContainer
{
	private bool _cached;
	private bool _visible;
    /// <summary>
    /// Twenty slots by default. Only states found here keep the cached children instead of
    /// resetting Loaded.
    /// </summary>
    public Evolution.IndianHunter.GUI.UIState[] CacheStates = new Evolution.IndianHunter.GUI.UIState[20];

    public bool Visible {
        get {
            return _visible;
        }

        set {
            // Setting false deactivates the children, and the first true only sets Loaded; children
            // are activated only on a later true.
            if (value) {
                if (Loaded) {
                    Debug.LogWarning("SEtting this false");
                    for (int i = 0; i < transform.childCount; i++) {
                        transform.GetChild(i).gameObject.SetActive(value);
                    }
                } else
                    Loaded = true;
            } else {
                for (int i = 0; i < transform.childCount; i++) {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

	/// <summary>
	/// Example: with CacheStates {A, B} and State A, changing to B hides the children and changing
	/// back to A shows them again. Changing to C, which is unlisted, clears Loaded, so the next
	/// change to A only sets Loaded.
	/// </summary>
	public override void HandleActiveUIChanged(Evolution.IndianHunter.GUI.UIState oldState, Evolution.IndianHunter.GUI.UIState newState)
	{
		Debug.Log("UI STAT CHANGED: ");

		foreach (Evolution.IndianHunter.GUI.UIState s in CacheStates) {
			if (s == newState) {
				if (newState == State) {
                    Debug.LogWarning("SEtting this trueasdsadsadsad");
                    Visible = true;
                } else {
                    Debug.LogWarning("SEtting this false");
                    Visible=false;
                }
				// Only the first matching entry counts, and the Loaded reset below is skipped.
				return; // leave this method otherwise baggi
			}
		}
		//egyik menuvaltasi allapothoz sem volt kapcsolhato
		Debug.Log("Setting Loaded false: " + oldState + "=> " + newState);
		Loaded = false;
	}
}
