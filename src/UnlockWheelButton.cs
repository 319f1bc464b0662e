/*
 * Click target that asks the ProductLine two levels up to unlock a wheel, but only while this
 * object's Image is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnlockWheelButton : MonoBehaviour, IPointerClickHandler
{
    private ProductLine line;
    private Image img;
    void Start()
    {
        line = transform.parent.parent.GetComponent<ProductLine>();
        img = GetComponent<Image>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (img.enabled)
        {
            line.UnlockWheel();
        }
    }
}
