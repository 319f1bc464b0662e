/*
 * Forwards a click on this star to its evaluation panel, passing the star's configured index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class EvaluateStar : MonoBehaviour,IPointerClickHandler
{
    public int index;
    public EvaluatePanel evaluate;
    public void OnPointerClick(PointerEventData eventData)
    {
        evaluate.SetStar(index);
    }
}
