/*
 * Load parses the rate rows into a name-to-decimal map and the unlock rows into one LineData per
 * product line, precomputing each line's profit per level. Every query goes through Line or Rate,
 * which trigger Load, so callers need no setup call. The growth formulas use Grow, which raises a
 * decimal rate to an integer power as an exact fraction, so money never passes through floating
 * point. Only speeds and durations come back as floats.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's balance. Figures come from Resources/Data (RateData "name=value" rows,
/// WheelCostData one base cost per line, ProductLineUnlockData "unlockLevel,unlockCost,baseProfit,name"
/// per line), read once on first use; the formulas are here. Money results are exact and truncated.
/// </summary>
public static class GameAlgorithm
{
    /// <summary>
    /// One unlock row. wheelCost is read from the WheelCostData row at the same index, and is zero
    /// when that list is shorter. Load fills profits for levels 1 to levelMax and never writes slot
    /// 0.
    /// </summary>
    private class LineData
    {
        public int unlockLevel;
        public BigInteger unlockCost;
        public BigInteger baseProfit;
        public string name;
        public BigInteger wheelCost;
        public ProductLineLevelProfit profits;
    }

    private static Dictionary<string, decimal> rates;
    /// <summary>
    /// A null list means nothing is loaded yet. Load tests this list, not rates.
    /// </summary>
    private static List<LineData> lines;

    private static void Load()
    {
        if (lines != null)
        {
            return;
        }
        // rates is filled before GetProductLineLevelMax runs below. Rate only calls Load while
        // rates is null, so that call reads the map instead of re-entering Load.
        rates = new Dictionary<string, decimal>();
        foreach (string row in Read<RateData>("RateData").data)
        {
            // A row without '=' throws IndexOutOfRangeException. When a name repeats, the last row
            // wins.
            string[] pair = row.Split('=');
            rates[pair[0].Trim()] = decimal.Parse(pair[1].Trim(), CultureInfo.InvariantCulture);
        }
        List<string> wheelCosts = Read<WheelCostData>("WheelCostData").data;
        List<string> unlocks = Read<ProductLineUnlockData>("ProductLineUnlockData").data;
        int levelMax = GetProductLineLevelMax();
        lines = new List<LineData>();
        for (int i = 0; i < unlocks.Count; i++)
        {
            // A row with fewer than four cells throws. An unlockLevel with a sign or a fraction
            // fails int.Parse.
            string[] cells = unlocks[i].Split(',');
            LineData line = new LineData
            {
                unlockLevel = int.Parse(cells[0].Trim(), CultureInfo.InvariantCulture),
                unlockCost = BigInteger.Parse(cells[1].Trim()),
                baseProfit = BigInteger.Parse(cells[2].Trim()),
                name = cells[3].Trim(),
                wheelCost = i < wheelCosts.Count ? BigInteger.Parse(wheelCosts[i].Trim()) : 0,
                profits = new ProductLineLevelProfit(levelMax + 1)
            };
            for (int level = 1; level <= levelMax; level++)
            {
                // profit(level) = baseProfit * profitGrowth^(level - 1), so level 1 earns
                // baseProfit. With base 10 and growth 1.5, level 3 is 10 * 225 / 100 = 22.
                line.profits[level] = Grow(line.baseProfit, Rate("profitGrowth"), level - 1);
            }
            lines.Add(line);
        }
    }

    private static T Read<T>(string name)
    {
        // If the asset is missing, Resources.Load returns null and reading .text throws
        // NullReferenceException.
        return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/" + name).text);
    }

    private static decimal Rate(string name)
    {
        if (rates == null)
        {
            Load();
        }
        // An unknown rate name throws KeyNotFoundException.
        return rates[name];
    }

    private static LineData Line(int lineIndex)
    {
        Load();
        // An out-of-range index gives null, which the public getters turn into 0 or an empty
        // string.
        return lineIndex >= 0 && lineIndex < lines.Count ? lines[lineIndex] : null;
    }

    /// <summary>
    /// value * rate^times, exact (the rate is used as the fraction it is written as), truncated.
    /// </summary>
    private static BigInteger Grow(BigInteger value, decimal rate, int times)
    {
        // Invariant decimal text has no exponent. For 1.15 this gives digits "115" over 100, so
        // Grow(v, 1.15, 2) = v * 13225 / 10000. Trailing zeros such as "1.50" give the same value.
        string digits = rate.ToString(CultureInfo.InvariantCulture);
        BigInteger denominator = 1;
        int point = digits.IndexOf('.');
        if (point >= 0)
        {
            for (int i = point + 1; i < digits.Length; i++)
            {
                denominator = denominator * 10;
            }
            digits = digits.Remove(point, 1);
        }
        BigInteger numerator = BigInteger.Parse(digits);
        BigInteger num = 1;
        BigInteger den = 1;
        // times of zero or less leaves num = den = 1, so value comes back unchanged.
        for (int i = 0; i < times; i++)
        {
            num = num * numerator;
            den = den * denominator;
        }
        // Every factor is multiplied in before a single division, so only one truncation happens.
        return value * num / den;
    }

    private static BigInteger Whole(string name)
    {
        // The rate truncated toward zero, so 2.7 gives 2.
        return Grow(1, Rate(name), 1);
    }

    internal static int ProductLineCount
    {
        get
        {
            Load();
            return lines.Count;
        }
    }

    public static int GetProductLineUnlockLevel(int lineIndex)
    {
        LineData line = Line(lineIndex);
        return line == null ? 0 : line.unlockLevel;
    }

    public static BigInteger ProductLineUnlockCost(int lineIndex)
    {
        LineData line = Line(lineIndex);
        return line == null ? 0 : line.unlockCost;
    }

    public static string GetProductLineName(int lineIndex)
    {
        LineData line = Line(lineIndex);
        return line == null ? string.Empty : line.name;
    }

    public static int GetProductLineLevelMax()
    {
        // The cast drops any fraction of levelMax.
        return (int)Rate("levelMax");
    }

    public static BigInteger LevelProfit(int level, int lineIndex)
    {
        LineData line = Line(lineIndex);
        return line == null ? 0 : line.profits[level];
    }

    public static BigInteger BatteryCapacity(int level, int lineIndex)
    {
        // Capacity is the level's profit times capacityTurns, truncated.
        return Grow(LevelProfit(level, lineIndex), Rate("capacityTurns"), 1);
    }

    public static BigInteger WheelUnlockCost(int wheelId, int lineIndex)
    {
        LineData line = Line(lineIndex);
        if (line == null || wheelId <= 0)
        {
            return 0;
        }
        // Wheel 1 costs the row's wheelCost, and each further wheel multiplies it by
        // wheelCostGrowth. A wheelId of zero or less costs 0.
        return Grow(line.wheelCost, Rate("wheelCostGrowth"), wheelId - 1);
    }

    public static BigInteger ProductLineLevelupCost(int level, int lineIndex)
    {
        LineData line = Line(lineIndex);
        if (line == null)
        {
            return 0;
        }
        // The first level-up costs baseProfit * levelupCostTurns. Each level above 1 multiplies it
        // by levelupCostGrowth, and levels of 1 or less pay the first cost.
        BigInteger first = Grow(line.baseProfit, Rate("levelupCostTurns"), 1);
        return Grow(first, Rate("levelupCostGrowth"), Mathf.Max(level - 1, 0));
    }

    private static decimal WheelTurnsPerSecond(int level)
    {
        // With 0.1 per level and 2 seconds per turn, level 3 makes (1 + 0.2) / 2 = 0.6 turns per
        // second.
        return (1 + Rate("wheelSpeedPerLevel") * (level - 1)) / Rate("wheelTurnSeconds");
    }

    /// <summary>
    /// Seconds per wheel turn.
    /// </summary>
    public static float WheelSpeed(int level, float speedupScale)
    {
        // The inverse of turns per second, divided by the speed-up. A zero speedupScale gives
        // infinity.
        return 1f / ((float)WheelTurnsPerSecond(level) * speedupScale);
    }

    public static float EntrySpeed(int level)
    {
        return (float)(1 + Rate("entrySpeedPerLevel") * (level - 1));
    }

    public static BigInteger GetProductLineDPS(int level, int lineIndex, int unlockCount)
    {
        // Profit per turn times the wheel count times turns per second, truncated once. A rate
        // such as 1/3 becomes a 28-digit decimal and stays exact in Grow.
        return Grow(LevelProfit(level, lineIndex) * unlockCount, WheelTurnsPerSecond(level), 1);
    }

    public static float GetLeftConveyorAndBatterySpeedScaleWithStorageLevel(int storageLevel)
    {
        return GetMoveSpeedScaleWithStorageLevel(storageLevel);
    }

    public static float GetMoveSpeedScaleWithStorageLevel(int storageLevel)
    {
        // Storage level 0 gives a scale of exactly 1.
        return (float)(1 + Rate("storageSpeedPerLevel") * storageLevel);
    }

    public static BigInteger GetStorageLevelCost(int level)
    {
        // Cost = whole base * growth^level, so level 0 costs the base. The base is truncated to a
        // whole number first.
        return Grow(Whole("storageCostBase"), Rate("storageCostGrowth"), level);
    }

    public static BigInteger GetStorageLevelProfit(int level)
    {
        // The level times the per-level profit, truncated.
        return Grow(level, Rate("storageProfitPerLevel"), 1);
    }

    public static BigInteger LevelupNeed(int level)
    {
        // Same shape as the storage cost: a whole base grown once per level.
        return Grow(Whole("levelupNeedBase"), Rate("levelupNeedGrowth"), level);
    }

    public static float GetConveyorSpeedSlideScale()
    {
        return (float)Rate("conveyorSlideScale");
    }

    public static float GetConveyorSpeedSlideDuration()
    {
        return (float)Rate("conveyorSlideDuration");
    }

    public static float GetConveyorSpeedSlideAttenuation()
    {
        return (float)Rate("conveyorSlideAttenuation");
    }

    public static float GetWheelClickSpeedupDuration()
    {
        return (float)Rate("wheelClickDuration");
    }

    public static float GetWheelClickSpeedupAttenuation()
    {
        return (float)Rate("wheelClickAttenuation");
    }
}
