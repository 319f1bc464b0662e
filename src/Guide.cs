/*
 * Steps a first-time tutorial through three gestures, keeping the current step in GameController.
 * StartGuide shows the finger for the stored step and broadcasts the matching gesture name to it
 * and its children. Hide, called when the finger is clicked, hides it, notifies OnHide
 * subscribers, logs an analytics event and advances the step.
 */
using UnityEngine;
using KLFrame;
using System;

[Singleton]
public class Guide : KLBehavior
{
    public GameObject finger;
    public static Action<int> OnHide;
    public static int Step
    {
        get
        {
            return GameController.GetGuideStep();
        }
        set
        {
            GameController.SetGuideStep(value);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Handlers belong to the scene's objects and go with it.
        OnHide = null;
    }
    /// <summary>
    /// hide animation
    /// </summary>
    public void Hide()
    {
        SetFingerActive(false);
        if(OnHide !=null)
        {
            // Subscribers receive the step being finished, since Step is incremented only
            // afterwards.
            OnHide(Step);
        }
        if (Step == 0)
        {
            SDKSupervisorDemo.NewDesignEvent("Guide_ClickWheel");
        }
        else if (Step == 1)
        {
             SDKSupervisorDemo.NewDesignEvent("Guide_SliceTransform");
        }
        else if (Step == 2)
        {
            SDKSupervisorDemo.NewDesignEvent("Guide_SliceStoage");
        }
        // Step 0 becomes 1, 1 becomes 2 and 2 becomes 3, each written back through GameController.
        Step++;
        // Completion is marked when the third hide brings Step to 3.
        if (Step== 3)
        {
            GameController.SetGuideType(GuideType.FlowGuideComplete);
        }
        Debug.Log("hide:"+ Step);
    }
    /// <summary>
    /// start animation,show start
    /// </summary>

    public void StartGuide()
    {
        if (Step == 0)
        {
            Step1(true);
        }

        else if (Step == 1)
        {
            Step2(true);
        }

        else if(Step == 2)
        {
            Step3(true);
        }
    }

    private void Step1(bool active)
    {
        // Gestures are shown only while the guide type is FirstGuide; otherwise nothing is
        // displayed.
        if (GameController.GetGuideType() == GuideType.FirstGuide)
        {
                SetFingerActive(active);
                // Any component on the finger or its children that has a Click method runs it;
                // DontRequireReceiver keeps a missing receiver from logging an error.
                finger.BroadcastMessage("Click", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Step2(bool active)
    {
        if (GameController.GetGuideType() == GuideType.FirstGuide)
        {
                SetFingerActive(active);
                finger.BroadcastMessage("SlideUp", SendMessageOptions.DontRequireReceiver);
        }
    }
    private void Step3(bool active)
    {
        if (GameController.GetGuideType() == GuideType.FirstGuide)
        {
                SetFingerActive(active);
                finger.BroadcastMessage("SlideRight", SendMessageOptions.DontRequireReceiver);
            GameController.SetGuideType(GuideType.FlowGuideComplete);
            SDKSupervisorDemo._ins.FBDataTutorial(1);
        }
    }

    private void SetFingerActive(bool active)
    {
        finger.SetActive(active);
    }

}
