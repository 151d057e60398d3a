/*
 * Body zones for a hit: All is 0, then Head, Stomach and Rest.
 */
namespace Evolution.IndianHunter.Types
{
	public enum HitZones
	{
		All,
		Head,
		Stomach,
		Rest
	}
}
