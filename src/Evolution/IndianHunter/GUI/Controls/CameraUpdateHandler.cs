/*
 * Declares a void callback taking a horizontal and a vertical float value.
 */
namespace Evolution.IndianHunter.GUI.Controls
{
	public delegate void CameraUpdateHandler( float horizontalValue, float verticalValue );
}
