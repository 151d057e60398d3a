// Stand-in for Unity's camera, light, audio, particles and render settings: bookkeeping only,
// nothing is rendered or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps camera, audio, light, particle, animator and render settings as plain values; the only
    /// real math is the camera's point conversions, which read the Screen size and the camera's
    /// transform.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

        public float orthographicSize = 5f;

        /// <summary>The part of the screen it draws to, 0..1.</summary>
        public Rect rect = new Rect(0, 0, 1, 1);

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        /// <summary>Unity 3's name for main.</summary>
        public static Camera mainCamera { get { return main; } }

        /// <summary>Pixels from the bottom left, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Projects as a perspective camera over the whole screen, so rect and orthographicSize
            // are ignored here, unlike Unity; a point at depth 0 in front of the camera maps to
            // the screen centre.
            Vector3 p = transform.InverseTransformPoint(position);
            float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = p.z == 0 ? 0 : p.x * f / (aspect * p.z), y = p.z == 0 ? 0 : p.y * f / p.z;
            return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float f = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2 - 1) * f * aspect, y = (position.y / Screen.height * 2 - 1) * f;
            return transform.TransformPoint(new Vector3(x * position.z, y * position.z, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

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

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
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
            // Ignores pitch, which in Unity changes playback speed; a looping clip counts as
            // playing from Play until Stop.
            get { return clip != null && (loop ? _PlayedAt > float.MinValue : Time.time < _PlayedAt + clip.length); }
        }

        public float pitch = 1f;
        public float time;

        public void Play() { _PlayedAt = Time.time; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        /// <summary>A sound at a place: nothing is heard.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }

        public void Stop() { _PlayedAt = float.MinValue; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unity's IsAlive stays true while emitted particles live on after Stop; here it needs
        /// playing and a positive emissionRate.
        /// </summary>
        public bool IsAlive() { return isPlaying && emissionRate > 0; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>Screen text of Unity 3: kept, not drawn.</summary>
    public class GUIText : Behaviour
    {
        public string text;
        public TextAnchor anchor;
        public int fontSize;
        public Material material = new Material();
    }

    /// <summary>The state a layer of an Animator is in: a placeholder state of 1 s.</summary>
    public struct AnimatorStateInfo
    {
        public float length { get { return 1f; } }
        public int nameHash { get { return 0; } }
    }

    /// <summary>The Mecanim animator: bookkeeping of its parameters.</summary>
    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.HashSet<string> _Triggers = new System.Collections.Generic.HashSet<string>();
        readonly System.Collections.Generic.Dictionary<int, object> _Parameters = new System.Collections.Generic.Dictionary<int, object>();

        public bool applyRootMotion;

        /// <summary>
        /// Triggers set by name go to a separate set, so unlike Unity they are not the same
        /// parameter as SetTrigger with StringToHash of that name.
        /// </summary>
        public void SetTrigger(string name) { _Triggers.Add(name); }

        public void SetTrigger(int id) { _Parameters[id] = true; }

        public void ResetTrigger(string name) { _Triggers.Remove(name); }

        public void SetFloat(int id, float value) { _Parameters[id] = value; }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }

        public void SetBool(int id, bool value) { _Parameters[id] = value; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public void SetInteger(int id, int value) { _Parameters[id] = value; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }

        /// <summary>States change at once here.</summary>
        public bool IsInTransition(int layerIndex) { return false; }

        /// <summary>Inverse kinematics: not simulated.</summary>
        public void SetLookAtPosition(Vector3 lookAtPosition) { }

        public void SetLookAtWeight(float weight) { }

        public float GetFloat(int id) { object v; return _Parameters.TryGetValue(id, out v) && v is float ? (float)v : 0f; }

        public bool GetBool(int id) { object v; return _Parameters.TryGetValue(id, out v) && v is bool && (bool)v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        /// <summary>The id of a parameter or state name, the same in every run.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        static int _Level = 3;

        public static int GetQualityLevel() { return _Level; }

        public static void SetQualityLevel(int index) { _Level = index; }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Color fogColor;
        public static float fogDensity;
        public static bool fog;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "host-device";
        public static string deviceName = "host";
        public static string deviceModel = "host";
        public static DeviceType deviceType = DeviceType.Desktop;
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
