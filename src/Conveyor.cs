/*
 * While a pointer is pressed on this object, the linked scroll view is disabled, so dragging here
 * does not scroll it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Conveyor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public ScrollRect scroll;

    public void OnPointerDown(PointerEventData eventData)
    {
        scroll.enabled = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        scroll.enabled = true;
    }
}
