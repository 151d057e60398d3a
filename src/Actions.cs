/// <summary>
/// Lists three actions; members take implicit values 0 to 2.
/// </summary>
public enum Actions
{
    Destroy,
    NewFishStreamTowardsTarget,
    NewFishWaypointParentName
}
