/// <summary>
/// Stored as the player's guide progress through GameController.SetGuideType.
/// </summary>
public enum GuideType
{
    UnKonw,
    FirstGuide,
    FlowGuideComplete
}
