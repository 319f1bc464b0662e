/*
 * Offers the level-up reward either as a plain payout or as a doubled one behind a video ad.
 * Enabling the panel sets the base reward to half of the current level-up requirement and writes
 * both amounts. Either choice then raises the level, pays the reward, resets experience and
 * broadcasts the level-up.
 */
using KLFrame;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class LevelUpPanel : NormalPanel
{
    public Text txt_money_x1;

    public Button btn_x2;
    public Text txt_money_x2;
    public Image img_x2;
    private BigInteger value_base;
    private bool hasAD;
    public bool HasAD
    {
        get
        {
            return hasAD;
        }
        set
        {
            hasAD = value;
            if (hasAD)
            {
                UIUtility.SetButtonInteraction(true, btn_x2, new Text[] { txt_money_x2 }, img_x2);
            }
            else
            {
                UIUtility.SetButtonInteraction(false, btn_x2, new Text[] { txt_money_x2 }, img_x2);
            }
        }
    }
    private void OnEnable()
    {
        base.OnEnable();
        // Example: a requirement of 1000 gives a base of 500, shown as 500 for x1 and 1000 for x2
        // before unit formatting.
        Initialize(GameController.GetCurrentLevelupNeed() / 2);
    }

    public void Initialize(BigInteger profit)
    {
        this.value_base = profit;
        txt_money_x1.text = "$" + profit.ToUnitDecimal(1);
        txt_money_x2.text = "$" + (profit * 2).ToUnitDecimal(1);
        SDKSupervisorDemo.NewDesignEvent("PlayerLvUp_Appear");
    }

    public void LevelUp(int scale) //倍率
    {
        // Only a scale of 2 goes through the ad, and it pays in the ad's completion callback. Any
        // other scale pays the single amount immediately.
        if (scale == 2)
        {
            //玩家升級後立即按下2倍金錢顯示時：點擊2倍獎勵按鈕之次數
            SDKSupervisorDemo.NewDesignEvent("PlayerLvUp_x2Click");
            ADS.Instance.ShowVideoAD(ADScenario.LevelUp, () =>
            {
                Debug.LogError("levelup callback execute");
                LevelupAction(2);
            });
        }
        else
        {
            //玩家升級後立即按下金錢顯示時：點擊金錢獎勵按鈕之次數 
            SDKSupervisorDemo.NewDesignEvent("PlayerLvUp_x1Click");
            LevelupAction(1);
        }

    }

    private void LevelupAction(int scale)
    {
        GameController.Levelup();
        Observer.Send(this, UniEventType.OnUpdateMoney, value_base * scale);
        GameController.ExpReset();
        // Sent after the level change, so listeners that read the level see the new value.
        Observer.Send(this, UniEventType.OnLevelup);
    }
}
