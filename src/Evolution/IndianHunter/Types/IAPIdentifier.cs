/*
 * Identifiers for IAP items; NumberOfUpgradePossibilities is last, so its value 6 equals the count
 * of members before it.
 */
namespace Evolution.IndianHunter.Types
{
	public enum IAPIdentifier
	{
		Unspecified,
		BeaverSkin_0,
		BeaverSkin_1,
		BeaverSkin_2,
		BeaverSkin_3,
		BeaverSkin_4,
		
		NumberOfUpgradePossibilities
	}
}
