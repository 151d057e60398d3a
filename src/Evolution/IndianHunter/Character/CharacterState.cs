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
		Injured,
		/// <summary>A human hunter NPC's own state (PlayerCharacterExtensions).</summary>
		Hunter,
		/// <summary>An NPC that only moves away, e.g. a horse that flees after being hit.</summary>
		Move,

		// Name PlayerCharacterExtensions uses for the normal state; never turned into strings, so an
		// alias.
		None = Normal
	}
	
	/// <summary>
	/// The state type is generic, so the same handler shape can carry CharacterState or another
	/// state enum such as MovementState.
	/// </summary>
	public delegate void CharacterStateChangedHandler<T>( CharacterBase character, T state );
}
