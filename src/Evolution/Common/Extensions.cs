using System;
using UnityEngine;

namespace Evolution.Common
{
	public static class Extensions
	{
		/// <summary>
		/// Index of the first element equal to value, or -1.
		/// </summary>
		public static int IndexOf<T>(this T[] array, T value)
		{
			return Array.IndexOf(array, value);
		}

		/// <summary>
		/// First component of type T on this transform's object or on the nearest parent that has
		/// one, walking up to the root; null when none has it.
		/// </summary>
		public static T GetComponentInParents<T>(this Transform transform) where T : Component
		{
			for (Transform current = transform; current != null; current = current.parent)
			{
				T component = current.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Puts the transform at its parent's origin: local position zero, local rotation identity,
		/// local scale one.
		/// </summary>
		public static void Reset(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Same as Reset: zeroes the local position and rotation and sets the local scale to one.
		/// </summary>
		public static void ResetLocalValues(this Transform transform)
		{
			Reset(transform);
		}
	}
}
