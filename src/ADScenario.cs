/// <summary>
/// Rewarded-ad placements; callers also pass the numbers directly.
/// </summary>
public enum ADScenario
{
    LevelUp = 0,
    Offline = 2,
    RandomEvent = 3,
    UnlockLine = 4
}
