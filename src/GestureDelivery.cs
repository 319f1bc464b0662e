/*
 * Turns a swipe in any of four directions into a delivery speed-up event, but only while a press
 * that began on this object has not been released.
 */
using KLFrame;
using UnityEngine;
using UnityEngine.EventSystems;
public class GestureDelivery : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Set on pointer down and cleared on pointer up; it gates the speed-up.
    /// </summary>
    bool inThisArea = false;
    void Start()
    {
        OperationalEvent.OnUpward += OnSpeedup;
        OperationalEvent.OnDownward += OnSpeedup;
        OperationalEvent.OnLeftward += OnSpeedup;
        OperationalEvent.OnRightward += OnSpeedup;
    }

    private void OnSpeedup()
    {
        if (inThisArea)
        {
            Observer.Send(this, UniEventType.DeliverySpeedup);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        inThisArea = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        inThisArea = false;
    }
}
