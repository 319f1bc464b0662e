/*
 * Shows the tip text beside the finger; its methods share the broadcast gesture names, placing and
 * labelling the text for each gesture.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideTip : MonoBehaviour
{
    public Text txt;
    public void Click()
    {
        txt.enabled = true;
    }
    public void SlideUp()
    {
        txt.enabled = true;
        txt.text = "SWIPE";
        transform.localPosition = new Vector3(-135, -157);
    }
    public void SlideRight()
    {
        txt.enabled = true;
        transform.localPosition = new Vector3(255, 620);
        txt.text = "SWIPE";
    }
}
