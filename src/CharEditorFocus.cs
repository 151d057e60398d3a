/// <summary>
/// Four character editor focus targets; Overview is 0 and the default.
/// </summary>
public enum CharEditorFocus
{
    Overview,
    Head,
    Body,
    Feet
}
