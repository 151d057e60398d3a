using UnityEngine;
using System.Collections;
using Evolution.Web;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter;
/// <summary>
/// Needs an EvoHttpConnection on the same GameObject, because Start looks it up there.
/// </summary>
public class WebServiceViewController : MonoBehaviour
{
	public Transform TimeoutOverlay;
	private EvoHttpConnection connection;
	
	// Use this for initialization
	void Start ()
	{
		connection = GetComponent<EvoHttpConnection>();
		connection.ConnectionLost += ConnectionOnConnectionLost;		
		connection.WrongUserData += WrongLogin;
		connection.Resumed += ConnectionOnResumed;	
		connection.TryingToReconnect += ConnectionOnTryingToReconnect;
	}

	private void ConnectionOnTryingToReconnect()
	{
		// Fires on each reconnect attempt, so the overlay may already be active.
		Debug.LogWarning("Connectino lost => showing Overlay");
		TimeoutOverlay.gameObject.SetActive(true);
	}

	private void WrongLogin()
	{
		// A failed login (the start's without a stored user, the guest's) is the manager's to answer.
		if (!IHWebserviceManager.Instance.LoggedIn) return;
		IHWebserviceManager.Instance.Logout();
		StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.LoginMenu;
	}

	private void ConnectionOnResumed()
	{
		// Logs only when the overlay was showing, but hides it either way.
		if (TimeoutOverlay.gameObject.active) Debug.LogWarning("ConnectionResumed => Hiding Overlay");
		TimeoutOverlay.gameObject.SetActive(false);
	}

	void ConnectionOnConnectionLost()
	{
		// Hides the reconnect overlay first so it does not stay over the timeout screen.
		TimeoutOverlay.gameObject.SetActive(false);
		 
		Debug.LogWarning("Connectino Timed Out");
		// Leaves the login and loading screens, and a guest's (not logged in) screens, in place
		// rather than replacing them with the timeout screen.
		if (IHWebserviceManager.Instance.LoggedIn && StateManager.ActiveUI != Evolution.IndianHunter.GUI.UIState.LoginMenu && StateManager.ActiveUI != Evolution.IndianHunter.GUI.UIState.Loading)
			StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.Timeout;

	}

	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Logs connection counts every 5 seconds until the coroutine is stopped.
	/// </summary>
	IEnumerator LogState()
	{
		while(true)
		{
			Debug.Log(string.Format("HTTPConnection: \n Pending Requests: {0} \n Open Connections: {1}",
									connection.PendingRequestCount,connection.openConnections));
		
			yield return new WaitForSeconds(5);
		}
	}
}
