/// <summary>
/// Rewarded-ad placements.
/// </summary>
public enum ADScenario
{
    LevelUp = 0,
    Offline = 2,
    RandomEvent = 3,
    UnlockLine = 4
}
