using System;
using System.Linq;
using System.Collections.Generic;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Lanvovio.Mobile
{
    /// <summary>
    /// Named node that registers itself with the shared UIContext and holds child controls and
    /// attached behaviours.
    /// </summary>
    public abstract class Component
		: IComponent
		, IBehaviourContainer
		, IContainer
	{
		//
		// Properties
		//
		public UIContext Context
		{
			get;
			private set;
		}
		
		public string Name
		{
			get;
			private set;
		}
		
		public bool Enabled
		{
			get;

            set;
		}
		
		public object Tag
		{
			get;
            set;
		}

        public virtual bool HasChildren { get { return (_Children.Count > 0); } }

        public virtual int ChildCount { get { return _Children.Count; } }

        public virtual object[] Children { get { return _Children.ToArray(); } }

        #region IBehaviourContainer Members

        public virtual bool HasBehaviours { get { return (_Behaviours.Count > 0); } }

        public virtual int BehaviourCount { get { return _Behaviours.Count; } }

        public virtual BehaviourBase[] Behaviours { get { return _Behaviours.ToArray(); } }

        public event ChildHandler ChildAdded
        {
            add { _ChildAdded += value; }
            remove { _ChildAdded -= value; }
        }

        public event ChildHandler ChildRemoved
        {
            add { _ChildRemoved += value; }
            remove { _ChildRemoved -= value; }
        }
        
		#endregion

		protected Component(string name) 
		{
			// A null or whitespace name is replaced with an automatic unique ID. A duplicate name
			// throws from AddComponent before Context is set.
			if ((name == null) || (name.Trim().Length == 0)) name = UIContext.Instance.UniqueID;
			
			Name = name;
			UIContext.Instance.AddComponent(this);
			Context = UIContext.Instance;
			
			Enabled = true;
		}
		
		#region IContainer Members

	    /// <summary>
	    /// Indicates wether the current collection contains the specified child
	    /// </summary>
	    /// <param name="child"></param>
	    /// <returns></returns>
	    public virtual bool HasChild(object child)
	    {
	        return _Children.Contains(child);
	    }

	    /// <summary>
	    /// Indicates wether the current collection accepts the specified child
	    /// </summary>
	    /// <param name="child"></param>
	    /// <returns></returns>
	    public virtual bool AcceptsChild(object child)
	    {
	        // Only Control instances can be children; this is also why Update and LoadAssets can
	        // treat every child as a component or control.
	        return (child is Control);
	    }

	    /// <summary>
	    /// Adds a child to the current collection
	    /// </summary>
	    /// <param name="child">The child to be added</param>
	    /// <returns></returns>
	    public virtual bool AddChild(object child)
        {
            return AddChild(child, _Children.Count);
        }

        /// <summary>
        /// Adds a range of child to the container
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public virtual bool AddChild(params object[] childs)
        {
            bool b = true;
            foreach (object child in childs)
            {
                b &= AddChild(child);
            }
            return b;
        }
        
        /// <summary>
        /// An index past the end appends and the event reports the real position; a negative index
        /// throws. Rejected or duplicate children return false; a child that already has a parent
        /// throws.
        /// </summary>
        public virtual bool AddChild(object child, int index)
        {
            if (AcceptsChild(child) && !HasChild(child))
            {
                // we test if it's a child
                IChild ic = child as IChild;

                // we throw an exception wether this already a parent
                if ((ic != null) && (ic.HasParent)) throw new CoreException("Child has already a parent");

                // we add the child into the hold
                if (index >= _Children.Count)
                {
                    index = _Children.Count;
                    _Children.Add(child);
                }
                else
                {
                    _Children.Insert(index, child);
                }
                
                // we set the parent
                if (ic != null)
                {
                    SetParent(child, this);
                }
                
                if (_ChildAdded != null) _ChildAdded(this, child, index);
                return true;
            }
            return false;
        }

        #endregion

        #region IBehaviourContainer Members

        /// <summary>
        /// Indicates wether the specified behaviour is accepted or not
        /// </summary>
        /// <param name="behaviour"></param>
        /// <returns></returns>
        public virtual bool AcceptsBehaviour(BehaviourBase behaviour)
        {
            return true;
        }

        /// <summary>
        /// Indicates wether the current behavior collection contains the specified behavior
        /// </summary>
        /// <param name="behaviour">The behavior to be tested</param>
        /// <returns>A boolean value that indicates wether the collection contains the specified behavior</returns>
        public virtual bool HasBehaviour(BehaviourBase behaviour)
        {
            return _Behaviours.Contains(behaviour);
        }

        /// <summary>
        /// Adds the specified behavior
        /// </summary>
        /// <param name="behaviour">The behavior to be added</param>
        /// <returns>A boolean value that indicates if the behavior was successfully added</returns>
        public virtual bool AddBehaviour(BehaviourBase behaviour)
        {
            // we add the behavior
            if (AcceptsBehaviour(behaviour) && !HasBehaviour(behaviour))
            {
                _Behaviours.Add(behaviour);
                behaviour.Parent = this;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the indicated behavior
        /// </summary>
        /// <param name="behaviour">The behavior to be removed</param>
        /// <returns>A boolean value that indicates if the behavior was removed</returns>
        public virtual bool RemoveBehaviour(BehaviourBase behaviour)
        {
            // we remove the behavior
            if (_Behaviours.Remove(behaviour))
            {
                // Setting Parent to null runs the behaviour's Deinitialize.
                behaviour.Parent = null;
                return true;
            }
            return false;
        }

        public virtual bool RemoveChild(object child)
        {
            int index = _Children.IndexOf(child);
            if (index > -1)
            {
                _Children.RemoveAt(index);

                IChild ic = child as IChild;
                if (ic != null)
                {
                    SetParent(child, null);
                }

                if (_ChildRemoved != null) _ChildRemoved(this, child, index);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every child from a snapshot and disposes each IDisposable one; the dispose
        /// argument is ignored.
        /// </summary>
        public virtual IEnumerable<object> RemoveChilds(bool dispose = false)
        {
            List<object> removed = new List<object>(_Children);
            foreach (object child in removed)
            {
                RemoveChild(child);
                IDisposable d = child as IDisposable;
                if (child is IDisposable) d.Dispose();
            }
            return removed;
        }

        /// <summary>
        /// Removes the childs of the specified type and disposes when applicable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="childs"></param>
        /// <returns></returns>
        public virtual IEnumerable<T> RemoveChilds<T>(bool dispose = false)
        {
            List<T> removed = new List<T>(_Children.OfType<T>());
            foreach (T child in removed)
            {
                RemoveChild(child);
                IDisposable d = child as IDisposable;
                if (dispose && d != null) d.Dispose();
            }
            return removed;
        }

        #endregion

        /// <summary>
        /// Only Control children are supported; any other type throws CoreException.
        /// </summary>
        protected virtual void SetParent(object child, IContainer value)
        {
            Control c = child as Control;
            if (c != null)
            {
                c.Parent = value;
                return;
            }
            throw new CoreException(string.Format("SetParent not implemented for type \"{0}\" in type \"{1}\"", child.GetType(), GetType()));
        }
        
        /// <summary>
        /// _IsUpdating blocks re-entry into UpdateInternal, which updates the children.
        /// </summary>
        public void Update()
        {
            if (!_IsUpdating && Enabled)
            {
                try
                {
                    _IsUpdating = true;
                    UpdateInternal();
                }
                finally
                {
                    _IsUpdating = false;
                }
            }
        }
        
        protected virtual void UpdateInternal()
        { }

        protected List<object> _Children = new List<object>();
        protected List<BehaviourBase> _Behaviours = new List<BehaviourBase>();
        private bool _IsUpdating;
        private ChildHandler _ChildAdded;
        private ChildHandler _ChildRemoved;

        #region IDisposable Members

        /// <summary>
        /// A component whose Context is null throws ObjectDisposedException. Unregistering happens
        /// in finally so it runs even if subclass cleanup is added to the try block.
        /// </summary>
        public virtual void Dispose()
        {
            if (Context == null) throw new ObjectDisposedException(GetType().Name);
            
            try
            {
                
            }
            finally
            {
                // we remove the component from the context
                Context.RemoveComponent(this);
            }
        }

        #endregion

        /// <summary>
        /// Works on a copy so children can be added or removed during loading; a non-Control child
        /// would fail the cast.
        /// </summary>
        public virtual void LoadAssets()
        {
            object[] childs = _Children.ToArray();
            foreach (Control control in childs)
            {
                control.LoadAssets();
            }
        }

        public virtual void UnLoadAssets()
        {

        }
	}
}
