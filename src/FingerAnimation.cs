/*
 * Drives a looping pointer animation for guide steps with DOTween and reports clicks on it. Click,
 * SlideUp and SlideRight each kill the running tween in tw and start a new endless one, so only
 * the latest gesture plays. A click then either deactivates this object in evaluate mode, when
 * clickDisable is set, or asks the Guide singleton to hide its finger.
 */
using DG.Tweening;
using KLFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FingerAnimation : MonoBehaviour,IPointerClickHandler
{
    public Image img;
    public Tweener tw;
    public bool isEvaluate;
    public bool clickDisable;//useful for evaluate
    private void Start()
    {
        if (isEvaluate)
        {
            Click();
        }
    }
    protected void Stop()
    {
        if(tw != null)
        {
            tw.Pause();
        }
    }

    public void Click()
    {
        img.enabled = true;
        // Rewind and kill before reassigning, so the earlier looping tween stops driving the same
        // transform and the new target is computed from the start position, not from mid-way.
        tw.Rewind();
        tw.Kill();
        tw = img.rectTransform.DOAnchorPos(new Vector2(img.rectTransform.anchoredPosition.x-20, img.rectTransform.anchoredPosition.y+50), .5f);
        // Runs on unscaled time, so the hint keeps moving even while the game's time scale is
        // zero.
        tw.SetUpdate(true);
        tw.SetLoops(-1);
    }
    public void SlideUp()
    {
        img.enabled = true;
        tw.Kill();
        transform.localPosition = new Vector3(-258, -483);
        // Reads position after the reset above, so the target is 560 world units above that fixed
        // start rather than above wherever the finger was.
        tw = transform.DOMoveY(transform.position.y + 560, .8f);
        tw.SetEase(Ease.Linear);
        tw.SetUpdate(true);
        tw.SetLoops(-1, LoopType.Yoyo);
        Debug.Log("slide up");
    }
    public void SlideRight()
    {
        img.enabled = true;
        tw.Kill();
        transform.localPosition = new Vector3(112, 500);
        tw = transform.DOMoveX(transform.position.x + 386, .6f);
        tw.SetEase(Ease.Linear);
        tw.SetUpdate(true);
        tw.SetLoops(-1, LoopType.Yoyo);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isEvaluate)
        {
            if (clickDisable)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            Singleton.GetInstance<Guide>().Hide();
        }
    }


}
