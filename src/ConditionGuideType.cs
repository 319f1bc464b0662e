/// <summary>
/// Chooses which saved GameController flag a ConditionGuide waits for.
/// </summary>
public enum ConditionGuideType
{
    UnlockWheel,
    ProductLineUp,
    UnlockProductLine,
    StorageUp
}
