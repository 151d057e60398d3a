using System;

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
	}
}
