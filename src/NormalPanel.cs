/*
 * Base for popup panels: Show activates the object, which fires OnEnable and replays the elastic
 * open tween on rect each time.
 */
using UnityEngine;
using DG.Tweening;

public class NormalPanel : MonoBehaviour
{
    public RectTransform rect;

    public void OnEnable()
    {
        Tweener tw = NormalUIShow.Show(rect);
        tw.SetEase(Ease.OutElastic);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
