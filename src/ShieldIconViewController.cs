/*
 * Shows how long the player's shield lasts. Start issues a shield request with no callback and
 * starts a coroutine that, once a second, reads the web service's remaining seconds and sets the
 * active flags, the raw seconds and a day-hour string.
 */
using UnityEngine;
using System.Collections;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World;

public class ShieldIconViewController : MonoBehaviour {
	public bool IsActive = true;
	public bool IsNotActive = false;
	public string RemainingTimeString = "000000";
	public int RemainingTime = 0;
	
	// Use this for initialization
	void Start () 
	{
		IHWebserviceManager.Instance.GetShield ((System.Action<int>)null);
		StartCoroutine (UpdateTime ());
	}

	private IEnumerator UpdateTime()
	{
		while (true)
		{
			int remainingTime = IHWebserviceManager.Instance.RemainingSeconds;
			
			this.IsActive = remainingTime > 0;
			// IsNotActive is kept as the inverse of IsActive.
			this.IsNotActive = !this.IsActive;
			this.RemainingTimeString = ShieldIconViewController.DayHourStringFromSeconds (remainingTime);
			this.RemainingTime = remainingTime;
			yield return new WaitForSeconds (1.0f);
		}
	}
	
	/// <summary>
	/// Non-positive seconds and spans over 500 days give an empty string; for example, 90061
	/// seconds is 1 day 1 hour 1 minute 1 second and gives "01d 01h", with minutes and seconds
	/// dropped.
	/// </summary>
	public static string DayHourStringFromSeconds(int seconds)
	{
		if (seconds <= 0)
		{
			seconds = 0;
		}

		System.TimeSpan ts = System.TimeSpan.FromSeconds (seconds);		
		
		if (ts.Days > 500)
		{
			return string.Empty;
		}
		
		if (ts.TotalSeconds <= 0)
		{
			return string.Empty;
		}
		
		string s = string.Format ("{0:D2}d {1:D2}h", ts.Days, ts.Hours);
		return s;
	}
	
	// Update is called once per frame
	void Update () 
	{}
}
