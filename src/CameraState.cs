/// <summary>
/// Five camera states; None is first, so it is the default value 0.
/// </summary>
public enum CameraState
{
    None,
    CombatMode,
    FollowTarget,
    Orbit,
    Cutscene
}
