using System;
using System.Linq;
using System.Collections.Generic;

namespace Lanvovio.Mobile
{
    /// <summary>
    /// Represents a behavior that can contain childs
    /// </summary>
    public abstract class ContainerBehaviourBase
        : BehaviourBase
        , IContainer
    {
        #region Constructors

        /// <summary>
        /// Base for behaviours that also hold a child list; subclasses decide which children are
        /// accepted.
        /// </summary>
        protected ContainerBehaviourBase()
        { }

        #endregion

        #region IContainer Members

        /// <summary>
        /// Gets a boolean value that indicates wether this has children or not
        /// </summary>
        public virtual bool HasChildren { get { return (_Children.Count > 0); } }

        /// <summary>
        /// Gets the children childs counter
        /// </summary>
        public virtual int ChildCount { get { return _Children.Count; } }

        /// <summary>
        /// Gets the childs of the current container
        /// </summary>
        public virtual object[] Children
        {
            get
            {
                return _Children.ToArray();
            }
        }

        /// <summary>
        /// Occurs after a child has been added
        /// </summary>
        public event ChildHandler ChildAdded
        {
            add { _ChildAdded += value; }
            remove { _ChildAdded -= value; }
        }

        /// <summary>
        /// Occurs after a child has been removed
        /// </summary>
        public event ChildHandler ChildRemoved
        {
            add { _ChildRemoved += value; }
            remove { _ChildRemoved -= value; }
        }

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
        public abstract bool AcceptsChild(object child);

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
        /// Removes the specified child from the current collection
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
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

        /// <summary>
        /// Adds a childto the current collection
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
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

        #region Protected Methods

        /// <summary>
        /// Does nothing by default, so a subclass must override it to update the child's parent
        /// link.
        /// </summary>
        protected virtual void SetParent(object child, IContainer value)
        { }

        #endregion

        #region Protected/Private members

        protected List<object> _Children = new List<object>();
        private ChildHandler _ChildAdded;
        private ChildHandler _ChildRemoved;

        #endregion
    }
}
