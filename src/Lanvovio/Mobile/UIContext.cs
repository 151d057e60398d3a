/*
 * A single process-wide registry that maps unique component names to components. Its static
 * constructor creates the one instance. The Component constructor registers every component here,
 * using an automatic name when none is given, and Component.Dispose unregisters it. ComponentAdded
 * and ComponentRemoved report those two operations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Lanvovio.Mobile.UI;

namespace Lanvovio.Mobile
{
    /// <summary>
    /// Represents the UI context
    /// </summary>
    public sealed class UIContext
        : IEnumerable<IComponent>
    {
        public static UIContext Instance { get; private set; }

        /// <summary>
        /// This counter is static and shared. Each read of UniqueID uses its current value and then
        /// increments it, giving "_AUTO_0", then "_AUTO_1", and so on.
        /// </summary>
        private static uint UniqueCounter = 0;
        private Dictionary<String, IComponent> _Components = new Dictionary<string, IComponent>();

        static UIContext()
        {
            Instance = new UIContext();
        }

        private UIContext()
        { }

        public T GetComponent<T>(string name, bool safe = true) where T : class, IComponent
        {
            T t = null;
            try
            {
                // The indexer returns null for unknown names and "as" returns null for a type
                // mismatch, so both cases give null without throwing. The catch covers errors such
                // as a null name, which Dictionary rejects; those are rethrown only when safe is
                // false.
                t = this[name] as T;
            }
            catch (Exception e)
            {
                if (!safe)
                {
                    throw new CoreException(string.Format("Cannot find object with name \"{0}\" of type {1}", name, typeof(T)), e);
                }
            }
            return t;
        }

        public bool Contains(string name)
        {
            return _Components.ContainsKey(name);
        }

        public event UIContextEventHandler ComponentAdded;
        public event UIContextEventHandler ComponentRemoved;

        /// <summary>
        /// Gets a component given its name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IComponent this[string name]
        {
            get
            {
                if (Contains(name)) return _Components[name];
                return null;
            }
        }
        
        public string UniqueID
        {
            get
            {
                return String.Format("_AUTO_{0}", UniqueCounter++);
            }
        }
        
        public void AddComponent(IComponent component)
        {
            // A duplicate name throws before anything is stored, so ComponentAdded fires only for
            // new entries.
            if (Contains(component.Name))
            {
                throw new UIContextException(this, string.Format("Duplicated component name \"{0}\" for the current context", component.Name));
            }

            _Components.Add(component.Name, component);

            if (ComponentAdded != null) ComponentAdded(this, component);
        }

        public void RemoveComponent(IComponent component)
        {
            if (!Contains(component.Name))
            {
                throw new UIContextException(this, string.Format("Cannot find component with name \"{0}\" in the current context", component.Name));
            }

            IComponent comp = _Components[component.Name];

            // Comparison is by reference, so a different object with the same name is rejected and
            // the registered one stays.
            if (comp != component)
            {
                throw new UIContextException(this, String.Format("The component with the name \"{0}\" differs from the object contained by the UIContext", component.Name));
            }

            _Components.Remove(component.Name);

            if (ComponentRemoved != null) ComponentRemoved(this, component);
        }

        public void Clear()
        {
            // No ComponentRemoved events are raised for the cleared entries.
            _Components.Clear();
        }

        public void Initialize()
        {
        }

        private void HandleDeviceUpdate()
        {
            foreach (IComponent component in _Components.Values)
            {
            }
        }

        private void HandlePlatformInitialized(object sender)
        {
        }

        #region IEnumerable<IComponent> Members

        public IEnumerator<IComponent> GetEnumerator()
        {
            // This enumerates the live values, so adding or removing components during enumeration
            // makes Dictionary throw.
            return _Components.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
