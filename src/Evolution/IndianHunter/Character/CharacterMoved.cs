/*
 * Declares a void callback type that receives a single CharacterBase argument.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character
{
	public delegate void CharacterMovedHandler( CharacterBase character );
}
