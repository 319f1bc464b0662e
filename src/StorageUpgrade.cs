/*
 * Storage upgrade popup. It shows the cost, the level and per-level figures from GameAlgorithm for
 * the storage's current level. Levelup spends the cost, raises the level through GameController,
 * refreshes the display and announces OnStorageUpgrade.
 */
using UnityEngine;
using UnityEngine.UI;
using KLFrame;
using System.Numerics;

public class StorageUpgrade : NormalPanel
{
    public Storage storage;
    public Text txt_cost;
    public Text txt_level;
    public Text profit_left;
    public Text profit_right;
    public Text conveyorSpeed_left;
    public Text conveyorSpeed_right;
    public Text spawnSpeed_left;
    public Text spawnSpeed_right;
    public Text batteryCapacity_left;
    public Text batteryCapacity_right;

    public void Initialize()
    {
        Show();
        UpdateUI();
    }

    private void UpdateUI()
    {
        txt_cost.text = "$"+GameAlgorithm.GetStorageLevelCost(storage.level).ToUnitDecimal();
        // storage.level is shown plus one, so level 0 reads Level:1.
        txt_level.text = "Level:" + (storage.level + 1);
        profit_left.text ="$ "+ GameAlgorithm.GetStorageLevelProfit(storage.level).ToUnitDecimal();
        // The right-hand columns show the gain to the next level as a difference of two values.
        profit_right.text = "+$ " + (GameAlgorithm.GetStorageLevelProfit(storage.level + 1) - GameAlgorithm.GetStorageLevelProfit(storage.level)).ToUnitDecimal();
        batteryCapacity_left.text = GameAlgorithm.GetStorageLevelProfit(storage.level).ToUnitDecimal();
        batteryCapacity_right.text ="+ " +( GameAlgorithm.GetStorageLevelProfit(storage.level + 1) - GameAlgorithm.GetStorageLevelProfit(storage.level)).ToUnitDecimal();

        conveyorSpeed_left.text = FormatRate(storage.level, 0);
        conveyorSpeed_right.text = $"+ {1}%";

        spawnSpeed_left.text = FormatRate(storage.level, 0);
        spawnSpeed_right.text = FormatRate(storage.level, 1);

    }

    /// <summary>
    /// One percent per level: level 4 with offset 1 gives 105%.
    /// </summary>
    private string FormatRate(int level,int offset)
    {
        return $"{100 + (level + offset)}%";
    }

    public void Levelup() {

        // The cost is read before leveling up, so the deduction is for the level being left; with
        // too little money nothing happens.
        BigInteger cost = GameAlgorithm.GetStorageLevelCost(storage.level);
        if (GameController.GetMoney() >= cost)
        {
            Observer.Send(this, UniEventType.OnUpdateMoney, -cost);
            GameController.StorageLevelup();
            UpdateUI();
            Observer.Send(this, UniEventType.OnStorageUpgrade);
        }
    }
}
