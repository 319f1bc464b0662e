/*
 * Scrolls the station view to the top line and locks vertical scrolling until the first guide step
 * is over.
 */
using UnityEngine;
using UnityEngine.UI;
using KLFrame;
[Singleton]
public class PowerStationManager : KLBehavior {
    public RectTransform content;
    public float PerProductLineHight;
    public ScrollRect scr;
    public UnlockProductLinePanel unlockLinePanel;
    // Use this for initialization
    void Start () {
        // For example, a line height of 620 and 10 lines put the content at y 6200.
        float height = PerProductLineHight*GameController.GetProductLineMax();
        content.anchoredPosition = new Vector2(content.anchoredPosition.x,height);
        if (Guide.Step < 1) {
            scr.vertical = false;
            Guide.OnHide += delegate (int step) {
                if (step < 1) {
                    scr.vertical = true;
                }
            };
        }
    }
}
