using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class NormalUIShow
{
    /// <summary>
    /// Scales the rect to 1 over 0.5 s; the caller owns the returned tween.
    /// </summary>
    public static Tweener Show(this RectTransform rect)
    {
        return rect.DOScale(1, 0.5f);
    }
}
