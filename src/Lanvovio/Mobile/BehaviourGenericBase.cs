namespace Lanvovio.Mobile
{
    /// <summary>
    /// Represents a base behaviour for components
    /// </summary>
    public abstract class BehaviourGenericBase<T>
        : BehaviourBase
    {
        #region Abstract Methods

        /// <summary>
        /// Indicates wether the current container accepts the specified parent
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override bool AcceptsParent(IBehaviourContainer parent)
        {
            // we cast to the generic type
            return (parent is T);
        }

        /// <summary>
        /// Represents a method that will be called when the behavior is detatched
        /// </summary>
        protected sealed override void Deinitialize() { Deinitialize((T)Parent); }

        /// <summary>
        /// Represents a method that will be called when the behavior is added
        /// </summary>
        protected sealed override void Initialize() { Initialize((T)Parent); }

        /// <summary>
        /// Represents a method that will be called when the behavior is detatched from a strongly typed target component
        /// </summary>
        protected abstract void Deinitialize(T target);

        /// <summary>
        /// Represents a method that will be called when the behavior is added
        /// </summary>
        protected abstract void Initialize(T target);

        #endregion
    }
}
