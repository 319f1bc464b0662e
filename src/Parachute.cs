/*
 * Clickable parachute: Initialize keeps the event panel and starts both animations; a click opens
 * that panel and removes the parachute, while Out removes it without opening anything.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using KLFrame;

public class Parachute : MonoBehaviour, IPointerClickHandler
{
    private RandomEventPanel panel;
    public Animation ani;
    public Animation ani_rotate;
    public void Initialize(RandomEventPanel _panel)
    {
        panel = _panel;
        StartCoroutine(ani.Play("random_umbrella"));
        StartCoroutine(ani_rotate.Play("aircraft_01_ani"));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        panel.Initialize();
        Destroy(gameObject);
    }
    public void Out()
    {
        Destroy(gameObject);
    }
}
