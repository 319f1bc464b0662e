/*
 * Drops parachutes onto the canvas on a timer: Start runs an endless loop that waits, then spawns
 * one unless the guide type is the first guide or unknown.
 */
using DoozyUI;
using KLFrame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Singleton]
public class RandomEvent : KLBehavior
{
    public Transform canvas;
    public GameObject Parachute;
    public RandomEventPanel panel;
    public float range = 300;
    private int count = 0;
    public float startTime = 45f;
    public float intervalTime = 30;
    public float maxTime = 70;

    public void SpawnParachute()
    {
        GameObject go = Instantiate(Parachute);
        go.transform.SetParent(canvas);
        // As the first sibling it draws beneath the canvas's other children.
        go.transform.SetAsFirstSibling();
        var poss = Random.Range(-range, range);
        go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(poss, 1100);
        go.GetComponent<Parachute>().Initialize(panel);
        count++;
    }
    void Start()
    {
        StartCoroutine(RandomEventShow());
    }
    IEnumerator RandomEventShow()
    {
        while (true)
        {
            // Each spawn adds intervalTime to the wait, capped at maxTime; with defaults the waits
            // are 45, 75, 105, then 115 seconds.
            yield return new WaitForSeconds(startTime + Mathf.Clamp(intervalTime * count, 0, maxTime));
            if (GameController.GetGuideType() != GuideType.FirstGuide &&
                GameController.GetGuideType() != GuideType.UnKonw) SpawnParachute();//新手引导界面不弹随机
        }
    }
}
