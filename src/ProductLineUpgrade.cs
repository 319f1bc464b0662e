/*
 * Upgrade popup for one production line. Initialize stores a ProductLineIntro snapshot, fills
 * current-level figures on the left and next-level gains on the right, and enables the level-up
 * button through ProductLineUIEvent.CheckProductlineState. Levelup spends the cost through
 * observer events and then advances the snapshot itself. Money events refresh the button one frame
 * later while the panel is open.
 */
using System.Numerics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using KLFrame;
using DG.Tweening;

/// <summary>
/// 某个productline的升级操作
/// </summary>
public class ProductLineUpgrade : NormalPanel,IObserver
{
    public Text txt_intro;
    public Text txt_level;
    //升一级花费金额
    public Text cost;
    public Text txt_fixed;
    public Text left_profit;
    public Text right_profit;
    public Text left_capacity;
    public Text right_capacity;
    public Text left_speed;
    public Text right_speed;
    public Text left_entrySpeed;
    public Text right_entrySpeed;
    public Button btn_levelup;
    public PanelClose closer;
    private ProductLineIntro currentIntro;
    private ProductLineState state = ProductLineState.LOCK;
    private string max = "Max";
    /// <summary>
    /// Subscribed in Awake, so money updates reach the panel before it is first shown; the handler
    /// ignores them while the panel is inactive.
    /// </summary>
    private void Awake()
    {
        //监控money，以便改变ui显示
        Observer.AddListener(this, UniEventType.OnUpdateMoney);
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    /// <param name="intro"></param>
    public void Initialize(ProductLineIntro intro)
    {
        Show();
        currentIntro = intro;
        UpdateUI();
        CheckSelfState();


    }

    /// <summary>
    /// 界面ui更新
    /// </summary>
    private void UpdateUI()
    {
        // index is zero-based, so index 0 is shown as stage 1.
        txt_intro.text = $"stage {currentIntro.index + 1} {currentIntro.name.ToLower()}";
        txt_level.text = $"level {currentIntro.level}";
        cost.text = "$" +currentIntro.levelupCost.ToUnitDecimal(1);

        left_profit.text = $"{GameAlgorithm.LevelProfit(currentIntro.level, currentIntro.index).ToUnitDecimal(1)}";
        left_capacity.text = $"{GameAlgorithm.BatteryCapacity(currentIntro.level, currentIntro.index).ToUnitDecimal(1)}";
        left_entrySpeed.text = currentIntro.GetSpeedRate(0);
        left_speed.text = currentIntro.GetSpeedRate(0);
        // At max level every gain column shows Max instead of a delta.
        if (currentIntro.level== GameAlgorithm.GetProductLineLevelMax())
        {
            right_profit.text = max;
            right_capacity.text = max;
            right_speed.text = max;
            right_entrySpeed.text = max;
        }
        else
        {
            // Gains are next-level minus current-level values. For example, profit 120 at level 5
            // and 150 at level 6 displays + 30 before unit formatting.
            BigInteger profit = GameAlgorithm.LevelProfit(currentIntro.level + 1, currentIntro.index) - GameAlgorithm.LevelProfit(currentIntro.level, currentIntro.index);
            right_profit.text = $"+ {profit.ToUnitDecimal(1)}";
            BigInteger capacity = GameAlgorithm.BatteryCapacity(currentIntro.level + 1, currentIntro.index) - GameAlgorithm.BatteryCapacity(currentIntro.level, currentIntro.index);
            right_capacity.text = $"+ {capacity.ToUnitDecimal(1)}";

            right_speed.text = $"+ 3%";
            right_entrySpeed.text = currentIntro.GetSpeedRate(1);
        }
        
    }

    /// <summary>
    /// 产品线进行升级操作
    /// </summary>
    public void Levelup()
    {

        //检查金币，进行升级
        CheckSelfState();
        // State is recomputed first, so the spend is judged on current money rather than on the
        // last refresh.
        if (state==ProductLineState.UPGRADE)
        {
            // The negative amount is sent before UpdateLevel, so it is the cost of the level being
            // left.
            Observer.Send(this, UniEventType.OnUpdateMoney, -currentIntro.levelupCost);

            Observer.Send(this, UniEventType.OnProductLineUpgrade, currentIntro.index);
            // The snapshot is advanced locally because UpdateUI and CheckSelfState read only
            // currentIntro.
            currentIntro.UpdateLevel(1);
            UpdateUI();
            CheckSelfState();
        }
        else
        {
            Debug.LogWarning("check false");
        }
        
    }

    /// <summary>
    /// Example: rate 3, level 2 and offset 1 give 100 + 3 * 3 = 109%.
    /// </summary>
    private string FormatRate(int rate, int level, int offset)
    {
        return (100+rate * (level + offset)).ToString()+"%";
    }
    //接收Observer监听
    public void UniEventHandler(UniEventArgs arg)
    {
        switch (arg.eventType)
        {
            case UniEventType.OnUpdateMoney:
                {
                    // Only an active panel reacts, and the recheck waits one frame.
                    if (gameObject.activeSelf)
                    {
                        int index = currentIntro.index;
                        if (index >= 0)
                        {
                            //检查金币是否足以完成升级
                            StartCoroutine(DelayCheckInteractable());
                        }
                    }

                    break;
                }

            default:
                break;
        }
    }

    IEnumerator DelayCheckInteractable()
    {
        yield return 0;
        CheckSelfState();
    }
    private void CheckSelfState()
    {
       
        state = ProductLineUIEvent.CheckProductlineState(currentIntro.level, currentIntro.index, btn_levelup, new Text[] { txt_fixed, cost },null);
        if (state==ProductLineState.MAX)
        {
            // At max level the cost label shows MAX in place of a price.
            cost.text = state.ToString();
        }
    }
}

/// <summary>
/// productline升级信息
/// </summary>
public class ProductLineIntro
{
    public string name;
    public int level;
    public int index;
    public BigInteger levelupCost;
    public int speedRate;
    /// <summary>
    /// levelupCost is derived from level and index here and again in UpdateLevel, so it matches the
    /// stored level.
    /// </summary>
    public ProductLineIntro(string _name, int _level, int _index)
    {
        name = _name;
        level = _level;
        index = _index;
        levelupCost = GameAlgorithm.ProductLineLevelupCost(_level, _index);
    }

    public void UpdateLevel(int increment)
    {
        level += increment;
        levelupCost = GameAlgorithm.ProductLineLevelupCost(level, index);
    }


    public string GetSpeedRate(int offset)
    {
        // Adds 3.08 points per level above 1 and drops the decimals. Level 3 with offset 1 gives
        // 100 + 3 * 3.08 = 109.24, shown as 109%; level 1 with offset 0 shows 100%.
        return $"{(100+(level-1+offset)*3.08).ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.')[0]}%";
    }
}
