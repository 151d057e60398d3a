// Stand-in for Unity's camera, light, audio, particles and render settings: bookkeeping only,
// nothing is rendered or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.Objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled && go.tag == "MainCamera") return c;
                }
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    /// <summary>A clip of the length the host gives it (placeholders: 0).</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays for the clip's length in game time.</summary>
    public class AudioSource : Behaviour
    {
        float _PlayedAt = float.MinValue;

        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying
        {
            get { return clip != null && (loop ? _PlayedAt > float.MinValue : Time.time < _PlayedAt + clip.length); }
        }

        public void Play() { _PlayedAt = Time.time; }

        public void Stop() { _PlayedAt = float.MinValue; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;

        public bool IsAlive() { return emissionRate > 0; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Color fogColor;
        public static float fogDensity;
        public static bool fog;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "host-device";
        public static string deviceName = "host";
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
