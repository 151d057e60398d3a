/*
 * Exception types for the UI framework. CoreException is the general error raised by containers
 * and behaviours, and UIContextException also carries the UIContext that rejected a registration
 * or removal.
 */
using System;

namespace Lanvovio.Mobile
{
    public class CoreException
        : Exception
    {
        public CoreException() { }

        public CoreException(string message)
            : base(message)
        { }

        public CoreException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    public class UIContextException
        : CoreException
    {
        /// <summary>
        /// Set by every constructor; UIContext passes itself when a name is duplicated, missing or
        /// bound to another object.
        /// </summary>
        public UIContext Context { get; private set; }

        public UIContextException(UIContext context)
        {
            Context = context;
        }

        public UIContextException(UIContext context, string message)
            : base(message)
        {
            Context = context;
        }

        public UIContextException(UIContext context, string message, Exception inner)
            : base(message, inner)
        {
            Context = context;
        }
    }
}
