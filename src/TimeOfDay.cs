/// <summary>
/// Three day phases: DuskDawn is zero, Day is one and Night is two.
/// </summary>
public enum TimeOfDay
{
    DuskDawn, Day, Night
}
