/// <summary>
/// Two camera sides: Left is 0 and the default, Right is 1.
/// </summary>
public enum CameraSide
{
    Left,
    Right
}
