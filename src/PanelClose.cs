/*
 * Shrinks the parent RectTransform to zero over 0.2 s, then deactivates the grandparent object;
 * this method never restores the scale.
 */
using UnityEngine;
using DG.Tweening;

public class PanelClose : MonoBehaviour
{
    public void Close()
    {
        Tweener tw = transform.parent.GetComponent<RectTransform>().DOScale(0, 0.2f);
        tw.SetEase(Ease.Linear);
        tw.OnComplete(() =>
        {
            transform.parent.parent.gameObject.SetActive(false);
        });
    }
}
