/*
 * Pulses the scale toward 0.8 in a endless yoyo while enabled; the tween is built once, then
 * paused on disable and resumed on enable.
 */
using DG.Tweening;
using UnityEngine;

public class RandomBuffAnimation : MonoBehaviour
{
    Tweener tw;
    void OnEnable()
    {
        if (tw == null)
        {
            tw = transform.DOScale(0.8f, 0.7f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            tw.Play();
        }
    }

    void OnDisable()
    {
        tw.Pause();
    }
}
