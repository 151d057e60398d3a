// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain and deterministic; lifecycle messages run through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _Destroyed;
        internal bool _DestroyPending;
        string _Name;

        public virtual string name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy).</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        /// <summary>A copy of a GameObject (or a component's GameObject) with new components of the same types and field values.</summary>
        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original, null);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if (go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        /// <summary>Copies of the objects and components of the source, for references between them.</summary>
        static Dictionary<Object, Object> _Copies;

        static Object Instantiate(Object original, Transform parent)
        {
            // Each instantiation has its own map; one made by an Awake of the copy has its own too.
            var outerCopies = _Copies;
            _Copies = new Dictionary<Object, Object>();
            Object copy;
            GameObject root, source;
            try
            {
                copy = Copy(original, parent);
                // A field that points into the source points into the copy, as in Unity, before
                // the copy wakes.
                foreach (Object o in _Copies.Values.ToArray())
                {
                    if (!(o is Component) || o is Transform) continue;
                    for (System.Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        {
                            object value = f.GetValue(o);
                            Object v = value as Object;
                            Object mapped;
                            if (!ReferenceEquals(v, null) && _Copies.TryGetValue(v, out mapped)) f.SetValue(o, mapped);
                            // An array or list is the copy's own, its elements pointing into the copy too.
                            else if (value is System.Array || (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)))
                            {
                                var own = value is System.Array array ? (System.Collections.IList)array.Clone() : (System.Collections.IList)System.Activator.CreateInstance(value.GetType(), value);
                                for (int i = 0; i < own.Count; i++)
                                    if (own[i] is Object e && _Copies.TryGetValue(e, out mapped)) own[i] = mapped;
                                f.SetValue(o, own);
                            }
                        }
                    }
                }
                root = copy as GameObject ?? (copy is Component ? ((Component)copy).gameObject : null);
                source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            }
            finally
            {
                _Copies = outerCopies;
            }
            if (root != null && source != null && (source._ActiveSelf || source._IsAsset)) root.SetActive(true);
            return copy;
        }

        static Object Copy(Object original, Transform parent)
        {
            Component comp = original as Component;
            if (comp != null)
            {
                GameObject goCopy = (GameObject)Copy(comp.gameObject, parent);
                return goCopy.GetComponent(comp.GetType());
            }
            GameObject source = original as GameObject;
            if (source == null)
            {
                Object o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            _Copies[source] = go;
            _Copies[source.transform] = go.transform;
            go._ActiveSelf = false;
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) go.transform.parent = parent;
            foreach (Component c in source._Components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                _Copies[c] = copy;
                for (System.Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        // The copy wakes and starts on its own.
                        if (f.Name == "_Awoken" || f.Name == "_Started") continue;
                        // Every instance field is copied, private and non-serialized ones
                        // included, and other reference values such as plain class instances or
                        // dictionaries are shared with the source. Unity copies only serialized
                        // fields, deep-copies serializable classes, and leaves the remaining
                        // fields at their initial values.
                        f.SetValue(copy, f.GetValue(c));
                    }
                }
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, go.transform);
            // A child keeps its own flag; the copy's root wakes the whole copy once it is mapped.
            if (parent != null) go._ActiveSelf = source._ActiveSelf;
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        /// <summary>
        /// The active GameObjects, or the enabled components, of the type; as in Unity the array is
        /// one of that type, so "FindObjectsOfType(typeof(T)) as T[]" holds them.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var objects = EngineHost.Objects.Where(g => g.activeInHierarchy);
            Object[] found = type == typeof(GameObject) ? objects.ToArray() : objects.SelectMany(g => g._Components).Where(c => type.IsInstanceOfType(c) && !c._Destroyed).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject._KeepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        internal bool _ActiveSelf = true;
        internal bool _KeepOnLoad;
        internal bool _IsAsset;
        Transform _Transform;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is set to one that the
        /// project does not define.
        /// </summary>
        public string tag = "Untagged";

        /// <summary>
        /// A plain field with no range check, whereas Unity reports an error for a layer outside 0
        /// to 31 and does not set it.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _Transform = new Transform();
            _Transform.Attach(this);
            _Components.Add(_Transform);
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_ActiveSelf) return false;
                Transform p = _Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _ActiveSelf) return;
            List<GameObject> before = _Transform.SelfAndDescendants().Where(g => g.activeInHierarchy).ToList();
            _ActiveSelf = value;
            foreach (GameObject g in _Transform.SelfAndDescendants())
            {
                bool was = before.Contains(g);
                if (!was && g.activeInHierarchy) g.OnActivated();
                else if (was && !g.activeInHierarchy) g.OnDeactivated();
            }
        }

        internal void OnActivated()
        {
            foreach (Component c in _Components.ToArray()) EngineHost.Activate(c);
        }

        internal void OnDeactivated()
        {
            foreach (Component c in _Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b._Enabled && b._Awoken) EngineHost.Invoke(b, "OnDisable");
            }
        }

        /// <summary>The component class of that name, from any loaded assembly.</summary>
        public Component AddComponent(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in asm.GetTypes())
                {
                    if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
                }
            }
            return null;
        }

        public Light light { get { return GetComponent<Light>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
                {
                    if (req != null && GetComponent(req) == null) AddComponent(req);
                }
            }
            Component c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(componentType);
            c.Attach(this);
            _Components.Add(c);
            System.Reflection.ConstructorInfo ctor = componentType.GetConstructor(
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            if (ctor == null)
            {
                // Unity runs the field initialisers even without a parameterless constructor.
                ctor = componentType.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .OrderBy(k => k.GetParameters().Length).FirstOrDefault();
            }
            if (ctor != null) ctor.Invoke(c, ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            EngineHost.Created(c);
            if (activeInHierarchy) EngineHost.Activate(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _Components)
            {
                if (type.IsInstanceOfType(c) && !c._Destroyed) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _Components)
            {
                if (c is T && !c._Destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>Unity 3's name for activeSelf and SetActive.</summary>
        public bool active
        {
            get { return activeSelf; }
            set { SetActive(value); }
        }

        /// <summary>Sets this object and every descendant.</summary>
        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject g in transform.SelfAndDescendants().ToArray()) g.SetActive(state);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag matches by plain string comparison, and a tag that is not defined gives an
            // empty array, whereas Unity throws for a tag that does not exist.
            return EngineHost.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options are dropped here, while in Unity DontRequireReceiver is what keeps a
            // message with no receiver from logging an error.
            SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName);
        }

        /// <summary>SendMessage on this object and every active descendant.</summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored in this stub, as it is in SendMessage.
            foreach (GameObject g in transform.SelfAndDescendants().Where(x => x.activeInHierarchy).ToArray()) g.SendMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>On this object or the first of its descendants that has one, active ones only.</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return _Components.Where(c => c is T && !c._Destroyed).Cast<T>().ToArray();
        }

        /// <summary>Calls the method of that name on every component that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in _Components.ToArray())
            {
                if (value == null) EngineHost.Invoke(c, methodName);
                else EngineHost.Invoke(c, methodName, value);
            }
        }

        /// <summary>An active object by name, or by a path of names from a root ("Root/Child").</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject g in EngineHost.Objects)
            {
                if (!g.activeInHierarchy) continue;
                if (path.Length == 1 && g.name == name) return g;
                if (path.Length == 2 && g.name == path[0] && g.transform.parent == null)
                {
                    Transform t = g.transform.Find(path[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        GameObject _GameObject;

        internal void Attach(GameObject go)
        {
            _GameObject = go;
        }

        public override string name
        {
            get { return _GameObject.name; }
            set { _GameObject.name = value; }
        }

        public GameObject gameObject { get { return _GameObject; } }

        public Transform transform { get { return _GameObject.transform; } }

        public string tag
        {
            get { return _GameObject.tag; }
            set { _GameObject.tag = value; }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Light light { get { return GetComponent<Light>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored here, unlike in Unity.
            _GameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            _GameObject.SendMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _GameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            _GameObject.BroadcastMessage(methodName, null, options);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return _GameObject.transform.SelfAndDescendants().Where(g => g.activeInHierarchy).SelectMany(g => g._Components).Where(c => type.IsInstanceOfType(c) && !c._Destroyed).ToArray();
        }

        public T GetComponent<T>()
        {
            return _GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _GameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return _GameObject.GetComponentInChildren<T>();
        }

        /// <summary>On this object or the nearest of its parents that has one.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T[] GetComponents<T>()
        {
            return _GameObject.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool _Enabled = true;
        internal bool _Awoken;
        internal bool _Started;

        public bool enabled
        {
            get { return _Enabled; }
            set
            {
                if (value == _Enabled) return;
                _Enabled = value;
                if (_Awoken && gameObject.activeInHierarchy) EngineHost.Invoke(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !_Destroyed && _Enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        /// <summary>Runs the method of that name, public or not, as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = EngineHost.Call(this, methodName, value) as IEnumerator;
            return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineHost.StopCoroutines(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public enum Space { World, Self }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// This stub holds at most two required types, while Unity's attribute also has a third
        /// slot and a constructor for three types.
        /// </summary>
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}
