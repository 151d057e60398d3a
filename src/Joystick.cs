/// <summary>
/// Three joystick inputs: Vertical is 0, Horizontal 1 and Force 2.
/// </summary>
public enum Joystick
{
	Vertical,
	Horizontal,
	Force
}
