/*
 * Declares a void callback receiving the new Texture first and the previous one second.
 */
using UnityEngine;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.GUI.Behaviours;

namespace Evolution.IndianHunter.GUI.Controls
{
	public delegate void ActiveStateTextureChangedHandler( Texture newTexture, Texture oldTexture );
}
