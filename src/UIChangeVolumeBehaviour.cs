using UnityEngine;
using Evolution.IndianHunter;

public class UIChangeVolumeBehaviour : MonoBehaviour
{
    public enum Target
    {
        Music,
        Effects
    }

    public UISlider slider;

    public Target target;

    public string Value
    {
        get
        {
            return slider.value.ToString("0.00");
        }
    }

    /// <summary>
    /// The handler is registered before Init sets the slider, so the stored volume is written back
    /// through OnValueChanged on load.
    /// </summary>
    void Awake()
    {
        EventDelegate.Add(slider.onChange, OnValueChanged);

        Init();
    }

    private void Init()
    {
        switch (target)
        {
            case Target.Music:
                slider.value = StateManager.MusicVolume;
                break;
            case Target.Effects:
                slider.value = StateManager.EffectsVolume;
                break;
        }
    }

    /// <summary>
    /// Reads UIProgressBar.current, which NGUI sets only while a change event is firing, so this
    /// must stay an onChange handler.
    /// </summary>
    void OnValueChanged()
    {
        float value = UIProgressBar.current.value;

        switch (target)
        {
            case Target.Music:       //Scene music
                StateManager.MusicVolume = value;
                break;
            case Target.Effects:
                StateManager.EffectsVolume = value;
                break;
        }

		// Multiplies rather than assigns, so every slider move scales the particle volume again,
		// and a Music slider change applies the effects volume too.
		// A slider without weather effects on its object only stores the volume (the lookup is null).
		var weather = GetComponent<Evolution.Weather.WeatherParticleSystem>();
		if (weather != null)
			weather.maxAudioVolume *= StateManager.EffectsVolume;
    }

    void OnDestroy()
    {
        EventDelegate.Remove(slider.onChange, OnValueChanged);
    }
}
