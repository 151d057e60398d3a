using System;   


using Evolution.IndianHunter.Types;
using UnityEngine; 


namespace Evolution.IndianHunter.World {


/// <summary>
/// Wind object for physics system.
/// </summary>
public class WindObject : MonoBehaviour {
	/// <summary>
	/// These statics are shared by every reader. The last WindObject to run Awake or UpdateWind
	/// sets them, and OnDestroy zeroes them.
	/// </summary>
	private static float _WindAngle = 0;
	private static float _WindAngleRad = 0;
	private static float _WindStrength = 0;

	// wind strength limits
	public static float _MaxWindStrength = 3;
	public static float _MinWindStrength = 0.5f;
	// random variables
	public bool RandomWind =  true;


	// Use this for initialization
	void Awake() {
		if ( StateManager.LevelStates.Level.LevelID != LevelID.Level_01 &&
			StateManager.LevelStates.Level.LevelID != LevelID.Level_02 &&
			StateManager.LevelStates.Level.LevelID != LevelID.Level_03 ) {
			if (RandomWind) {
				// Random.value lies in 0..1, so the clamp yields 0.5..1 and never reaches the
				// maximum of 3.
				_WindStrength = Mathf.Clamp(UnityEngine.Random.value, _MinWindStrength, _MaxWindStrength);
				WindStrength = _WindStrength;
				// Rounding 0..3 to an integer gives 0, 90, 180 or 270 degrees. 0 and 270 come up
				// half as often as 90 and 180.
				_WindAngle = Mathf.Round(UnityEngine.Random.value * 3f) * 90f;
				WindDirection = (int)_WindAngle % 360;
			} else {
				_WindStrength = WindStrength;
				if (_WindStrength < _MinWindStrength) _WindStrength = _MinWindStrength;
				if (_WindStrength > _MaxWindStrength) _WindStrength = _MaxWindStrength;

				// wind angle is only valid on y axis
				_WindAngle = WindDirection;
				_WindAngle %= 360.0f;
			}
			// calculate also in radiants
			_WindAngleRad = Mathf.Deg2Rad * _WindAngle;
		} else {
			// deactivate wind in level 1-3
			Debug.Log("Deactivating wind in Level 1-3");
			// Only the inspector field is zeroed here; the statics read by GetWindStrength are not
			// touched.
			WindStrength = 0;
		}
		
		
	}
	
	void Start () {
	}
	
	void OnDestroy() {
		_WindStrength = 0;
		_WindAngle = 0;
		_WindAngleRad = 0;
	}

	// updater to change the wind property at the inspector and make it immediately valid
	public void UpdateWind() {
		_WindStrength = WindStrength;
		if (_WindStrength < _MinWindStrength) _WindStrength = _MinWindStrength;
		if (_WindStrength > _MaxWindStrength) _WindStrength = _MaxWindStrength;

		// wind angle is only valid on y axis
		_WindAngle = WindDirection;
		_WindAngle %= 360.0f;
		// calculate also in radiants
		_WindAngleRad = Mathf.Deg2Rad * _WindAngle;

	}


	/// <summary>
	/// Gets the wind direction kin reference to the object rotation (in rads).
	/// </summary>
	/// <returns>The wind direction (in rads).</returns>
	/// <param name="objectRotation">Object rotation in degrees.</param>
	public static float GetWindDirection(float objectRotation) {
		// Gives the angle relative to the object. For example, an object at 90 degrees with wind
		// at 270 gives -180 degrees, about -3.14 rad.
		return Mathf.Deg2Rad * (objectRotation - _WindAngle);
	}

	/// <summary>
	/// Gets the wind direction (in degree).
	/// </summary>
	/// <returns>The wind direction (in degree).</returns>
	public static float GetWindDirection() {
		return _WindAngle;
	}


	/// <summary>
	/// Gets the wind direction (in rads).
	/// </summary>
	/// <returns>The wind direction (in rads).</returns>
	public static float GetWindDirectionRads() {
		return _WindAngleRad;
	}

	/// <summary>
	/// Gets the strength of the wind.
	/// </summary>
	/// <returns>The wind strength.</returns>
	public static float GetWindStrength() {
		return _WindStrength;
	}


	public int WindDirection;
	public float WindStrength;		// designer value for wind strength

}

}
