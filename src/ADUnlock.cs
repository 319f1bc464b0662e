/*
 * Shows a locked product line's video-ad unlock button with a watched/needed counter, and unlocks
 * the line once enough videos are watched. Initialize binds the line and draws the counter. Each
 * finished video bumps the watch count stored in GameController, and reaching the needed count
 * opens the line. Level-up and line-unlock events refresh or remove the button, and the object
 * adds itself to the ADS instance's list on enable and removes itself on destroy.
 */
using KLFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Subscribe(new UniEventType[]{
    UniEventType.OnLevelup,
    UniEventType.OnProductLineUnlock
    })]
public class ADUnlock : KLBehavior
{
    public Image img_video;
    public Text txt_state;
    private ProductLine line;
    // Read from GameController on every use, so the counter follows the stored count rather than a
    // local copy.
    private int watchCount
    {
        get
        {
            return GameController.GetUnlockLineWatchCount(line.thisProductLineIndex);
        }
    }

    private int needCount
    {
        get
        {
            // Counts the levels still missing before the line unlocks by level. A gap of exactly 2
            // asks for two videos, and any other gap asks for one. Example: with unlock level 7,
            // level 5 gives 2, while level 6 or level 3 gives 1.
            int ans = GameAlgorithm.GetProductLineUnlockLevel(line.thisProductLineIndex) - GameController.GetLevel();
            if (ans == 2)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
    }
    private bool hasAD;
    public bool HasAD
    {
        get
        {
            return hasAD;
        }
        // Toggles the button, its label and the video icon together. Turning it on also logs an
        // appearance event with the one-based line number.
        set
        {
            hasAD = value;
            if (hasAD)
            {
                UIUtility.SetButtonInteraction(true, btn, new Text[] { txt_state }, img_video);
                SDKSupervisorDemo.NewDesignEvent(string.Format("Hamster_{0}_unlock_Appear", line.thisProductLineIndex + 1));
            }
            else
            {
                UIUtility.SetButtonInteraction(false, btn, new Text[] { txt_state }, img_video);
            }
        }
    }

    private void OnEnable()
    {
        ADS.Instance.list_adunlock.Add(this);
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        ADS.Instance.list_adunlock.Remove(this);
    }
    public Button btn;
    public void Initialize(ProductLine _line, Vector2 pos)
    {
        this.line = _line;
        GetComponent<RectTransform>().anchoredPosition = pos;
        UpdateUI();
    }

    void UpdateUI()
    {
        // Once the player's level reaches the line's unlock level, the ad route is no longer
        // needed, so the object is removed.
        if (GameController.GetLevel() >= GameAlgorithm.GetProductLineUnlockLevel(line.thisProductLineIndex))
        {
            Destroy(gameObject);
        }
        txt_state.text = string.Format("{0}/{1}", watchCount, needCount);
    }

    public void UnlockLine()
    {
        //看完廣告先把爐台解鎖再開啟爐台面板
        if (watchCount < needCount)
        {
            ADS.Instance.ShowVideoAD(ADScenario.UnlockLine, () =>
            {
                GameController.UnlockLineWatchCount(line.thisProductLineIndex);
                UpdateUI();
                // Compared after the increment and refresh, so the video that completes the count
                // opens the line at once.
                if(needCount == watchCount)
                {
                    OpenLine();
                }
                SDKSupervisorDemo.NewDesignEvent(string.Format("Hamster_{0}_unlock_ADS:2", line.thisProductLineIndex + 1));
            });
        }
        else
        {
            // The count is already met, so the line opens without showing another ad.
            OpenLine();
        }
    }

    void OpenLine()
    {
        Singleton.GetInstance<PowerStationManager>().unlockLinePanel.OpenLine(line);
        Destroy(gameObject);
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            case UniEventType.OnLevelup:
                UpdateUI();
                break;
            case UniEventType.OnProductLineUnlock:
                // The event content carries the unlocked line's index, and only the button for
                // that line removes itself.
                int index = (int)arg.content;
                if (index == line.thisProductLineIndex)
                {
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }
    }
}
