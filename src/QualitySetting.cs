/// <summary>
/// Three quality levels, numbered 0 to 2 from Low to High.
/// </summary>
public enum QualitySetting
{
    Low,
    Medium,
    High
}
