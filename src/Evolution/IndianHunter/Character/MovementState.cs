/*
 * Enumerates movement modes; Unknown is value zero, so it is the default of an unassigned field.
 */
namespace Evolution.IndianHunter.Character
{
	public enum MovementState
	{
		Unknown,
		Idle,
		Sneak,
		Walk,
		Run,
		IdleA,
		IdleB,
		IdleC,
		Charge,
		Trot,
		CharMount,
		Riding,
		WalkBack,
		SneakBack,
		Jump
	}
}
