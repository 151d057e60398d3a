namespace Lanvovio.Mobile
{
    /// <summary>
    /// Represents a base behaviour for components
    /// </summary>
    public abstract class BehaviourBase
    {
        /// <summary>
        /// Gets or sets the parent for the behavior
        /// </summary>
        public IBehaviourContainer Parent
        {
            get { return _Parent; }
            // The old parent is deinitialized before the field changes and the new one is
            // initialized after it, so each hook sees the parent it belongs to. Assigning null
            // only detaches; a rejected parent throws before anything changes.
            internal set
            {
                // we reject parents with different types
                if ((value != null) && (!AcceptsParent(value))) throw new CoreException(string.Format("The behaviour [{0}] does not accepts parents of type [{1}]", GetType(), value.GetType()));

                // if there is already an old parent, we call the Desinitialize method
                if (_Parent != null) Deinitialize();

                // we change the parent
                _Parent = value;

                // if there is a new parent, we call the Initialize method
                if (_Parent != null) Initialize();
            }
        }

        /// <summary>
        /// Gets a boolean value that indicates wether this has a parent or not
        /// </summary>
        public bool HasParent { get { return (Parent != null); } }

        #region Protected/Private members

        private IBehaviourContainer _Parent;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called by the owning control on each update while that control is visible; subclasses
        /// override InternalUpdate.
        /// </summary>
        protected internal virtual void Update()
        {
            InternalUpdate();
        }

        protected virtual void InternalUpdate() { }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Indicates wether the current container accepts the specified parent
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public abstract bool AcceptsParent(IBehaviourContainer parent);

        /// <summary>
        /// Represents a method that will be called when the behavior is detatched
        /// </summary>
        protected abstract void Deinitialize();

        /// <summary>
        /// Represents a method that will be called when the behavior is added
        /// </summary>
        protected abstract void Initialize();

        #endregion
    }
}
