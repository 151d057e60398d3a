// Stand-in for Unity's built-in components the game uses: Rigidbody, Renderer/Material.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public CollisionDetectionMode collisionDetectionMode;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            // Velocity changes at once, scaled by the fixed step, where Unity gathers forces and
            // applies them in the next physics step.
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / mass); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z));
        }
    }

    /// <summary>Keeps the shader properties set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> _Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, object> _Properties = new Dictionary<string, object>();

        T Get<T>(string name)
        {
            object v;
            return _Properties.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public Shader shader;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color color) { _Properties[name] = color; }

        public Color GetColor(string name) { return Get<Color>(name); }

        public void SetFloat(string name, float value) { _Properties[name] = value; }

        public float GetFloat(string name) { return Get<float>(name); }

        public void SetVector(string name, Vector4 vector) { _Properties[name] = vector; }

        public Vector4 GetVector(string name) { return Get<Vector4>(name); }

        public void SetTexture(string name, Texture texture) { _Properties[name] = texture; }

        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _Offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return _Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        Material _Material;

        public bool enabled = true;

        public Material[] sharedMaterials = new Material[0];

        public Material[] materials
        {
            // Gives the shared array itself, or just the one material when none is set, where
            // Unity returns a new array of instanced copies.
            get { return sharedMaterials.Length == 0 ? new[] { material } : sharedMaterials; }
            set { sharedMaterials = value; }
        }

        /// <summary>The material the renderer shares with others; here the same object as material.</summary>
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        /// <summary>The renderer's own material, made on first use.</summary>
        public Material material
        {
            // Makes a blank material named after the renderer, where Unity clones the shared
            // material and names the copy after that material.
            get { return _Material ?? (_Material = new Material { name = name + " (Instance)" }); }
            set { _Material = value; }
        }
    }

    public class MeshRenderer : Renderer { }
}
