namespace Evolution.Components
{
	/// <summary>
	/// Base of the named settings records (character and camera tuning). The id is not kept:
	/// nothing reads it.
	/// </summary>
	public class ComponentInfo
	{
		public string Name { get; set; }

		public ComponentInfo(uint id) { }

		protected ComponentInfo() { }
	}
}
