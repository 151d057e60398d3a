// Stand-in for Unity's rendering types the game holds and sets: nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Find never gives null in this stub, even for a name no shader has, unlike Unity, which
    /// returns null then.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>A placeholder named after the shader.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public int vertexCount { get { return vertices.Length; } }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh _Mesh;
        /// <summary>As in Unity, the filter's own mesh, made on first use.</summary>
        public Mesh mesh { get { return _Mesh ?? (_Mesh = new Mesh()); } set { _Mesh = value; } }
        /// <summary>
        /// This field has no link to mesh in this stub, unlike Unity, where mesh is copied from
        /// sharedMesh and setting mesh also sets sharedMesh.
        /// </summary>
        public Mesh sharedMesh;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth;
    }

    /// <summary>A clip of the length the code or host gives it (placeholder 1 s).</summary>
    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        internal readonly System.Collections.Generic.List<AnimationEvent> _Events = new System.Collections.Generic.List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { _Events.Add(evt); }
    }

    /// <summary>A message sent by name to the animated object when its clip's time passes.</summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public float floatParameter;
        public string stringParameter;
        public SendMessageOptions messageOptions;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Straight lines between its keys.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>
        /// Unity blends between keys along their tangents, while this stub interpolates linearly,
        /// so values between keys can differ.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
