namespace Evolution.Common
{
	/// <summary>
	/// Reports a value change with the value before and after it.
	/// </summary>
	public delegate void ChangeHandler<T>(T oldValue, T newValue);
}
