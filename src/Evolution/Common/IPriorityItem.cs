namespace Evolution.Common
{
	/// <summary>
	/// An item that a PriorityQueue orders: a higher Priority is served first.
	/// </summary>
	public interface IPriorityItem
	{
		int Priority { get; }
	}
}
