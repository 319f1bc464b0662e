/// <summary>
/// Event ids of the Observer bus.
/// </summary>
public enum UniEventType
{
    ConveyorSpeedup,
    DeliverySpeedup,
    OnFlowGuide,
    OnLevelup,
    OnProductLineClicked,
    OnProductLineUnlock,
    OnProductLineUpgrade,
    OnStorageUpgrade,
    OnUpdateExperience,
    OnUpdateMoney
}
