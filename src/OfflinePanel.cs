/*
 * Presents money earned while offline and lets the player collect it once or, after a video ad,
 * twice. Initialize stores the amount and writes the headline and both tip values. Collecting
 * sends the scaled amount as both money and experience, then closes the panel through its closer.
 */
using KLFrame;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class OfflinePanel : NormalPanel
{
    public Text txt_money;
    public Text tip_money_x1;
    public Text tip_money_x2;
    public Button btn_double;
    public Text txt_double;
    public Image img_double;
    public PanelClose closer;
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
                // Enabling is skipped when the button is already interactable, while disabling is
                // always applied.
                if (!btn_double.interactable)
                {
                    UIUtility.SetButtonInteraction(true, btn_double, new Text[] { txt_double }, img_double);
                }
            }
            else
            {
                UIUtility.SetButtonInteraction(false, btn_double, new Text[] { txt_double }, img_double);
            }
        }
    }
    BigInteger profit;
    public void Initialize(BigInteger _profit)
    {
        txt_money.text = "$" + _profit.ToUnitDecimal(3);
        tip_money_x1.text = _profit.ToUnitDecimal(1);
        tip_money_x2.text = (_profit * 2).ToUnitDecimal(1);
        this.profit = _profit;
        SDKSupervisorDemo.NewDesignEvent("OffLine_Appear");
    }

    public void Collect(int scale)//倍率
    {
        // A scale of 2 pays only from the ad's completion callback; other values pay the single
        // amount at once.
        if (scale == 2)
        {
            SDKSupervisorDemo.NewDesignEvent("OffLine_x2Click_ADS");
            ADS.Instance.ShowVideoAD(ADScenario.Offline, () =>
            {
                Debug.LogError("offline callback execute");
                CollectAction(2);
            });
        }
        else
        {
            SDKSupervisorDemo.NewDesignEvent("OffLine_x1Click");
            CollectAction(1);
        }
    }

    private void CollectAction(int scale)
    {
        Observer.Send(this, UniEventType.OnUpdateMoney, profit * scale);
        // The same scaled amount also counts as experience. For example, 300 earned offline and
        // collected at x2 adds 600 to both money and experience.
        Observer.Send(this, UniEventType.OnUpdateExperience, profit * scale);
        closer.Close();
    }
}
