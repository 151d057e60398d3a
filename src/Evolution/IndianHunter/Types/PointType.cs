/*
 * Point categories; BestLevelPoints is not one of the five ILevelStates categories, and Nothing
 * comes last.
 */
namespace Evolution.IndianHunter.Types
{
	public enum PointType
	{
		FeatherPoints,
		HuntPoints,
		MiscPoints,
		TimerPoints,
		TrackPoints,
		BestLevelPoints,
		Nothing
	}
}
