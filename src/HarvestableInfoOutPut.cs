/// <summary>
/// Eleven harvestable info outputs, numbered 0 to 10 in declaration order.
/// </summary>
public enum HarvestableInfoOutPut
{
    Level,
    Resource,
    Amount,
    HType,
    AnimalType,
    Stage,
    ReadyToCollect,
    IsHarvesting,
    StartTime,
    HarvestingTime,
    remainingTime,
}
