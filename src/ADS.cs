using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewarded-video manager: plays an ad and rewards only a finished one, and keeps the ad
/// buttons (registered ADUnlocks and the reward panels) in step with ad availability.
/// </summary>
public class ADS : MonoBehaviour
{
    public static ADS Instance;
    public List<ADUnlock> list_adunlock = new List<ADUnlock>();
    public LevelUpPanel levelUpPanel;
    public OfflinePanel offlinePanel;
    public RandomEventPanel randomEventPanel;

    void Awake()
    {
        Instance = this;
    }

    public void ShowVideoAD(ADScenario scenario, Action onRewarded)
    {
        AdNetwork.RewardedVideo.Show(scenario.ToString(), finished =>
        {
            if (finished && onRewarded != null)
            {
                onRewarded();
            }
        });
    }

    void Update()
    {
        bool ready = AdNetwork.RewardedVideo.IsReady;
        foreach (ADUnlock unlock in list_adunlock.ToArray())
        {
            if (unlock && unlock.HasAD != ready)
            {
                unlock.HasAD = ready;
            }
        }
        if (levelUpPanel && levelUpPanel.HasAD != ready)
        {
            levelUpPanel.HasAD = ready;
        }
        if (offlinePanel && offlinePanel.HasAD != ready)
        {
            offlinePanel.HasAD = ready;
        }
        if (randomEventPanel && randomEventPanel.HasAD != ready)
        {
            randomEventPanel.HasAD = ready;
        }
    }
}
