/// <summary>
/// A single picture output, ResourcePicture, which takes the value 0.
/// </summary>
public enum HarvestableInfoPicOutPut
{
    ResourcePicture,
}
