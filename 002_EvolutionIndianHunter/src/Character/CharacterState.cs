using UnityEngine;

namespace Evolution.IndianHunter.Character
{
	/// <summary>
	/// Defines the state the character is currently in.
	/// </summary>
	public enum CharacterState
	{
		Normal,
		Combat,
		CombatShoot,
		Dead,
		Injured
	}
	
	/// <summary>
	/// The state type is generic, so the same handler shape can carry CharacterState or another
	/// state enum such as MovementState.
	/// </summary>
	public delegate void CharacterStateChangedHandler<T>( CharacterBase character, T state );
}
