using System.Collections.Generic;

namespace Evolution.Common
{
	/// <summary>
	/// Copy of a list taken at construction: later changes to the source list do not show here.
	/// </summary>
	public class PathList<T>
	{
		private readonly List<T> _Items;

		public PathList(List<T> items)
		{
			_Items = new List<T>(items);
		}

		public int Count
		{
			get { return _Items.Count; }
		}

		public T GetAt(int index)
		{
			return _Items[index];
		}
	}
}
