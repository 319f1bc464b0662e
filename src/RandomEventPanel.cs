/*
 * Reward popup for a random event. The base reward is 20% of what the player needs for the current
 * level-up and can be taken as is or doubled after a video ad. Money and experience both get the
 * same amount through observer events.
 */
using UnityEngine;
using UnityEngine.UI;
using KLFrame;
using System.Numerics;

public class RandomEventPanel : NormalPanel
{
    public Text txt_x1;
    public Text txt_x2;
    public Button btn_x1;
    public Button btn_x2;
    public Image img_video;
    private BigInteger profit;
    private bool hasAD;
    /// <summary>
    /// Setting HasAD enables or greys the doubling button, its label and its video icon.
    /// </summary>
    public bool HasAD
    {
        get => hasAD;
        set {
            hasAD = value;
            if (hasAD)
            {
                UIUtility.SetButtonInteraction(true, btn_x2, new Text[] { txt_x2 }, img_video);
            }
            else
            {
                UIUtility.SetButtonInteraction(false, btn_x2, new Text[] { txt_x2 }, img_video);
            }
        }
    }
    public void Initialize()
    {
        //获取当前关卡+1所需总金额的20%基础奖励
        profit = GameController.GetCurrentLevelupNeed().MultiplyFloat(0.2f);
        Show();
        txt_x1.text =$"${profit.ToUnitDecimal()}";
        // Example: a need of 1000 shows 200 for x1 and 400 for x2.
        txt_x2.text = $"${(profit * 2).ToUnitDecimal()}";
    }


    public void GetProfit(int scale)
    {
        // Any scale other than 1 takes the ad path, and the doubled reward is only sent from the
        // ad callback.
        if (scale==1)
        {
            Observer.Send(this, UniEventType.OnUpdateMoney, profit);
            Observer.Send(this, UniEventType.OnUpdateExperience, profit);
        }
        else
        {
            ADS.Instance.ShowVideoAD(ADScenario.RandomEvent, () => {
               
                ProfitDoubleAction();
            });
        }
    }

    private void ProfitDoubleAction()
    {
        Observer.Send(this, UniEventType.OnUpdateMoney, profit * 2);
        Observer.Send(this, UniEventType.OnUpdateExperience, profit * 2);
    }
}
