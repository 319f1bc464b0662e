// Stand-in for the ad network behind the game's ADS class: a rewarded video that is ready and, when
// shown, plays to the end at once and grants the reward.
using System;
using UnityEngine;

namespace AdNetwork
{
    public static class RewardedVideo
    {
        public static bool IsReady { get; set; } = true;

        /// <summary>Logs "[Ads] rewarded video &lt;placement&gt;" and calls onFinished(true) at once; when not
        /// ready logs "... not ready" and calls onFinished(false).</summary>
        public static void Show(string placement, Action<bool> onFinished)
        {
            bool ready = IsReady;
            Debug.Log("[Ads] rewarded video " + placement + (ready ? "" : " not ready"));
            onFinished?.Invoke(ready);
        }
    }
}
