/*
 * Polls GameController every frame and destroys its own GameObject once the saved flag for its
 * type is set. A hint whose action was done in an earlier session disappears on its first frame.
 */
using UnityEngine;

/// <summary>
/// One-time hint; once its action has been done it removes itself for good.
/// </summary>
public class ConditionGuide : MonoBehaviour
{
    public ConditionGuideType type;

    void Update()
    {
        if (Done())
        {
            Destroy(gameObject);
        }
    }

    private bool Done()
    {
        switch (type)
        {
            case ConditionGuideType.UnlockWheel:
                return GameController.GetConditionUnlockWheel();
            case ConditionGuideType.ProductLineUp:
                return GameController.GetConditionProductLineUp();
            case ConditionGuideType.UnlockProductLine:
                return GameController.GetConditionUnlockProductLine();
            case ConditionGuideType.StorageUp:
                return GameController.GetConditionStorageUp();
            default:
                // A value outside the known cases never counts as done, so such a guide stays on
                // screen.
                return false;
        }
    }
}
