using System.Globalization;
using Facebook.Unity;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

/// <summary>
/// Forwards the game's analytics: design events to GameAnalytics, the tutorial to both
/// GameAnalytics and Facebook.
/// </summary>
public class SDKSupervisorDemo : MonoBehaviour
{
    public static SDKSupervisorDemo _ins;

    void Awake()
    {
        _ins = this;
    }

    /// <summary>
    /// "id:value" sends the id with the value when the value is a number; anything else is sent
    /// as one event name.
    /// </summary>
    public static void NewDesignEvent(string eventName)
    {
        int colon = eventName.LastIndexOf(':');
        float value;
        if (colon > 0 && float.TryParse(eventName.Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            GA_Wrapper.AddDesignEvent(eventName.Substring(0, colon), value);
        }
        else
        {
            GA_Wrapper.AddDesignEvent(eventName);
        }
    }

    public void FBDataTutorial(int step)
    {
        FB.LogAppEvent(AppEventName.CompletedTutorial, step);
        GA_Wrapper.AddDesignEvent("Tutorial_Complete", step);
    }
}
