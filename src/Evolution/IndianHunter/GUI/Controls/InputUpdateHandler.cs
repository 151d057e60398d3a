/*
 * Same signature as CameraUpdateHandler, but a separate delegate type not implicitly convertible.
 */
namespace Evolution.IndianHunter.GUI.Controls
{
	public delegate void InputUpdateHandler( float horizontalValue, float verticalValue );
}
