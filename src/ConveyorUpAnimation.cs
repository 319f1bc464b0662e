/*
 * Loops a linear tween of the rect's anchored y toward point_top. Every frame, the playback rate
 * is set to the storage-level speed times a boost factor. A ConveyorSpeedup event raises the
 * boost, which decays after the slide duration and counts slides at most once per that window.
 */
using UnityEngine;
using DG.Tweening;
using KLFrame;

[Subscribe(new UniEventType[] { UniEventType.ConveyorSpeedup })]
public class ConveyorUpAnimation : KLBehavior
{
    public RectTransform rect;
    public float point_top = 105;
    public float time = 1;
    Tweener tw;
    float point_bottom;

    float speedUPTime;
    float lastTriggerTime;

    float speedScale = 1;

    public float speed
    {
        get
        {
            return GameAlgorithm.GetLeftConveyorAndBatterySpeedScaleWithStorageLevel(GameController.GetStorageLevel());
        }
    }

    void Start()
    {
        tw = DOTween.To(() => rect.anchoredPosition, x => rect.anchoredPosition = x,
            new Vector2(rect.anchoredPosition.x, point_top), time).OnComplete(() =>
        { rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, point_bottom); });
        tw.SetUpdate(false).SetEase(Ease.Linear).SetLoops(-1);

        // The tween stays paused before guide step 2; the speedup event resumes it at step 1.
        if (Guide.Step < 2)
        {
            tw.Pause();
        }

        SDKSupervisorDemo.NewDesignEvent("WhenStart_TransformSlice_Num:" + GameController.SDKInteractionCount(GameController.GetLeftConveyorSlideCount()));
        // Reports the slide count gathered so far, then clears it.
        GameController.ResetLeftConveyorSlideCount();
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);

        switch (arg.eventType)
        {
            case UniEventType.ConveyorSpeedup:
                speedScale = GameAlgorithm.GetConveyorSpeedSlideScale();
                speedUPTime = Time.time;

                if (Guide.Step == 1)
                {
                    Singleton.GetInstance<Guide>().Hide();
                    tw.Play();
                }

                // Rapid events within one slide-duration window are counted once.
                if (Time.time - lastTriggerTime > GameAlgorithm.GetConveyorSpeedSlideDuration())
                {
                    lastTriggerTime = Time.time;
                    GameController.LeftConveyorSlideCount();
                }
                break;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        tw.Kill();
    }

    void Update()
    {
        if (speedScale > 1)
        {
            float space = Time.time - speedUPTime;
            // The boost holds for the slide duration, then falls by 1 per attenuation second: with
            // attenuation 2, it falls 0.5 per second.
            if (space > GameAlgorithm.GetConveyorSpeedSlideDuration())
            {
                speedScale -= Time.deltaTime / GameAlgorithm.GetConveyorSpeedSlideAttenuation();
            }
        }

        tw.timeScale = speed * speedScale;
    }
}
