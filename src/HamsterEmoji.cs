using UnityEngine;

/// <summary>
/// Speech bubble over a hamster.
/// </summary>
public class HamsterEmoji : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
