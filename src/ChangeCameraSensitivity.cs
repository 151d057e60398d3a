/*
 * Keeps the camera orbit sensitivity in step across a slider, PlayerPrefs, the main camera's
 * EvoCameraController and the web service. Awake loads the saved value into the slider and
 * subscribes OnValueChanged to it. Each slider change updates Sensitivity and, when a controller
 * is present, the live camera. OnDestroy saves the value to PlayerPrefs and the web service only
 * if it changed, then unsubscribes.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ChangeCameraSensitivity : MonoBehaviour
{
	public float Sensitivity { get; private set; }

	public UISlider Slider;
	private bool _valueChanged;

	public string Value
	{
		get { return Sensitivity.ToString("0.00"); }
	}

	private void Awake()
	{
		if (Slider == null)
		{
			Debug.LogError("Could not find reference to slider!");
			return;
		}

		//variable between 0 and 1
		//1 being highest senstivity, 0 being the lowest
		const float defaultSensitivity = 5f;
		// InverseLerp(1, 10, 5) gives (5 - 1) / (10 - 1) ≈ 0.444, the value used when nothing has
		// been saved yet.
		float sensValue = Mathf.InverseLerp(1f,
		                                    10f,
		                                    defaultSensitivity);
		Sensitivity = PlayerPrefs.GetFloat("CAMERA_ORBIT_SENSITIVITY", sensValue);
		Slider.value = Sensitivity;

		EventDelegate.Add(Slider.onChange, OnValueChanged);
	}

	public void OnValueChanged()
	{
		// Reads the value from the slider that fired the event through UIProgressBar.current, not
		// from the Slider field.
		Sensitivity = UIProgressBar.current.value;
		_valueChanged = true;

		if (Camera.main == null)
		{
			return;
		}

		//Apply camera speed only in game
		EvoCameraController controller = Camera.main.GetComponent<EvoCameraController>();
		if (controller != null)
		{
			controller.OrbitSpeed = Sensitivity;
		}
	}

	private void OnDestroy()
	{
		if (_valueChanged)
		{
			SyncValuesWithWebservice();
		}

		EventDelegate.Remove(Slider.onChange, OnValueChanged);
	}

	private void SyncValuesWithWebservice()
	{
		float sensitivity = Sensitivity;

		PlayerPrefs.SetFloat("CAMERA_ORBIT_SENSITIVITY", sensitivity);
		PlayerPrefs.Save();
		IHWebserviceManager.Instance.StoreValue("CAMERA_ORBIT_SENSITIVITY", sensitivity.ToString(), "PLAYERPREFS");
	}
}
