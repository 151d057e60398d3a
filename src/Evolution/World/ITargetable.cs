using System;
using UnityEngine;

namespace Evolution.World
{
    /// <summary>
    /// Represents an object that can be targeted by using the mouse cursor.
    /// </summary>
    public interface ITargetable
    {
        /// <summary>
        /// Raised with no arguments, so a handler that needs to know which target went away must
        /// capture that target itself when subscribing. Any code that keeps a reference to a
        /// target, such as a marker or cursor state, can subscribe here to drop that reference.
        /// </summary>
        event Action Destroyed;

        /// <summary>
        /// Gets the center transform for positioning the rotation handler beams.
        /// </summary>
        Transform Center { get; }

        /// <summary>
        /// Gets whether this object is currently marked via MarkedObjectsManager
        /// </summary>
        bool IsMarked { get; }

        /// <summary>
        /// Checks if this object is currently in a specified min-distance of a position.
        /// </summary>
        Boolean IsInRange(Single maxDistance, Vector3 fromPos);

        /// <summary>
        /// Hook for giving player some feedback when clicked
        /// </summary>
        void OnClick();

        /// <summary>
        /// Mark the current object
        /// </summary>
        void Mark();

        /// <summary>
        /// Removes a previously set highlighting
        /// </summary>
        void Unmark();

        /// <summary>
        /// Get the underlying transform
        /// </summary>
        Transform Transform { get; }

        /// <summary>
        /// Get the actual distance of this object from a given position
        /// </summary>
        Single GetDistance(Vector3 fromPos);

        /// <summary>
        /// Get the hitzone specified.
        ///     Either primary or secondary origin for an arrow hit at specified direction in world-space,
        ///     depending on the animal's orientation and direction.
        /// </summary>
        Vector3[] GetHitzone(Hitzone hitzone);
    }
}
