/*
 * Keeps one static UserData read from the "userData" save, reached through Data, which reloads
 * whenever nothing is loaded or the persistent data path has changed. Every setter saves at once
 * and stamps lastSave with UTC ticks. Load also measures the time since that stamp, which Start
 * turns into offline earnings after sending a sign-in event. As a listener it adds event payloads
 * to money and experience, both kept as decimal strings, and opens the level-up panel once
 * experience reaches the current need. OnDestroy saves and drops the cache, so the next access
 * rereads the file.
 */
using System;
using System.Collections.Generic;
using KLFrame;
using UnityEngine;

/// <summary>
/// The player's saved state behind static calls, loaded on first use and saved after every
/// change. As a scene component it applies the money and experience events, opens the level-up
/// panel and pays offline earnings on start.
/// </summary>
[Subscribe(UniEventType.OnUpdateMoney, UniEventType.OnUpdateExperience)]
public class GameController : KLBehavior
{
    private const string saveName = "userData";
    /// <summary>
    /// Absences shorter than one minute pay nothing; longer ones are capped at two hours.
    /// </summary>
    private const double offlineMinSeconds = 60;
    private const double offlineMaxSeconds = 7200;

    private static UserData data;
    private static string loadedPath;
    /// <summary>
    /// Set by Load and consumed once by PayOffline, which zeroes it.
    /// </summary>
    private static double awaySeconds;

    public LevelUpPanel levelUpPanel;
    public OfflinePanel offlinePanel;

    private static UserData Data
    {
        get
        {
            if (data == null || loadedPath != Application.persistentDataPath)
            {
                Load();
            }
            return data;
        }
    }

    private static void Load()
    {
        loadedPath = Application.persistentDataPath;
        // When no save exists, or it loads as null, a fresh UserData is used and no offline time
        // counts.
        data = FileUtility.Exist(saveName) ? FileUtility.Load<UserData>(saveName) : null;
        awaySeconds = 0;
        if (data == null)
        {
            data = new UserData();
        }
        else if (data.lastSave > 0)
        {
            // Ticks are 100 ns units, so this is elapsed seconds. A clock set back gives a
            // negative value, which PayOffline treats as too short.
            awaySeconds = (DateTime.UtcNow.Ticks - data.lastSave) / (double)TimeSpan.TicksPerSecond;
        }
        // Empty strings are normalized to "0" so that the BigInteger.Parse calls below cannot fail
        // on them.
        if (string.IsNullOrEmpty(data.money)) data.money = "0";
        if (string.IsNullOrEmpty(data.experience)) data.experience = "0";
        // Pads each per-line list with zeros up to the number of lines in the data, so every line
        // index is valid. Longer lists are kept as they are.
        data.lineLevels = Fill(data.lineLevels);
        data.lineWheels = Fill(data.lineWheels);
        data.lineWatch = Fill(data.lineWatch);
        // A fresh state starts the first line at level 1 with one wheel. This relies on the data
        // having at least one product line; with none, index 0 is out of range.
        if (data.lineWheels[0] == 0 && data.lineLevels[0] == 0)
        {
            data.lineWheels[0] = 1;
            data.lineLevels[0] = 1;
        }
    }

    private static List<int> Fill(List<int> list)
    {
        list = list ?? new List<int>();
        while (list.Count < GameAlgorithm.ProductLineCount)
        {
            list.Add(0);
        }
        return list;
    }

    private static void Save()
    {
        // Does nothing while nothing is loaded, for example after OnDestroy has cleared data.
        if (data == null)
        {
            return;
        }
        data.lastSave = DateTime.UtcNow.Ticks;
        FileUtility.Save(data, saveName);
    }

    private static bool ValidLine(int lineIndex)
    {
        // Bounds by lineLevels. Load padded the other two lists to at least the same length.
        return lineIndex >= 0 && lineIndex < Data.lineLevels.Count;
    }

    private static int ReadLine(List<int> list, int lineIndex)
    {
        return ValidLine(lineIndex) ? list[lineIndex] : 0;
    }

    public static BigInteger GetMoney()
    {
        // Reparsed from the stored string on every call.
        return BigInteger.Parse(Data.money);
    }

    private static BigInteger GetExperience()
    {
        return BigInteger.Parse(Data.experience);
    }

    public static int GetLevel()
    {
        return Data.level;
    }

    public static BigInteger GetCurrentLevelupNeed()
    {
        return GameAlgorithm.LevelupNeed(Data.level);
    }

    public static void Levelup()
    {
        Data.level++;
        Save();
    }

    public static void ExpReset()
    {
        Data.experience = "0";
        Save();
    }

    public static int GetStorageLevel()
    {
        return Data.storageLevel;
    }

    public static void StorageLevelup()
    {
        Data.storageLevel++;
        // The Data access on the previous line has already loaded the state, so the field can be
        // used directly. The same holds in the per-line setters below.
        data.storageUp = true;
        Save();
    }

    public static int GetProductLineMax()
    {
        return Data.lineLevels.Count;
    }

    public static int GetProductLineLevel(int lineIndex)
    {
        return ReadLine(Data.lineLevels, lineIndex);
    }

    public static int GetProductLineWheelCount(int lineIndex)
    {
        return ReadLine(Data.lineWheels, lineIndex);
    }

    public static int GetUnlockLineWatchCount(int lineIndex)
    {
        return ReadLine(Data.lineWatch, lineIndex);
    }

    public static void ProductLineLevelup(int lineIndex)
    {
        if (!ValidLine(lineIndex)) return;
        data.lineLevels[lineIndex]++;
        // productLineUp becomes true once any line reaches level 2. unlockProductLine becomes true
        // on any change to a line other than the first. Nothing here sets these flags back to
        // false, and ConditionGuide reads them.
        if (data.lineLevels[lineIndex] >= 2) data.productLineUp = true;
        if (lineIndex != 0) data.unlockProductLine = true;
        Save();
    }

    public static void ProductLineWheelUnlock(int lineIndex)
    {
        if (!ValidLine(lineIndex)) return;
        data.lineWheels[lineIndex]++;
        if (lineIndex != 0) data.unlockProductLine = true;
        Save();
    }

    public static void UnlockLineWatchCount(int lineIndex)
    {
        if (!ValidLine(lineIndex)) return;
        data.lineWatch[lineIndex]++;
        Save();
    }

    public static int GetGuideStep()
    {
        return Data.guideStep;
    }

    public static void SetGuideStep(int step)
    {
        Data.guideStep = step;
        Save();
    }

    public static GuideType GetGuideType()
    {
        return Data.guideType;
    }

    public static void SetGuideType(GuideType type)
    {
        Data.guideType = type;
        Save();
    }

    public static void ConditionUnlockWheelComplete()
    {
        Data.unlockWheel = true;
        Save();
    }

    public static bool GetConditionUnlockWheel()
    {
        return Data.unlockWheel;
    }

    public static bool GetConditionProductLineUp()
    {
        return Data.productLineUp;
    }

    public static bool GetConditionUnlockProductLine()
    {
        return Data.unlockProductLine;
    }

    public static bool GetConditionStorageUp()
    {
        return Data.storageUp;
    }

    public static void WheelClickCount()
    {
        Data.wheelClickCount++;
        Save();
    }

    public static int GetWheelClickCount()
    {
        return Data.wheelClickCount;
    }

    public static void ResetWheelClickCount()
    {
        Data.wheelClickCount = 0;
        Save();
    }

    public static void LeftConveyorSlideCount()
    {
        Data.leftConveyorSlideCount++;
        Save();
    }

    public static int GetLeftConveyorSlideCount()
    {
        return Data.leftConveyorSlideCount;
    }

    public static void ResetLeftConveyorSlideCount()
    {
        Data.leftConveyorSlideCount = 0;
        Save();
    }

    /// <summary>
    /// Analytics bucket of an interaction count.
    /// </summary>
    public static string SDKInteractionCount(int count)
    {
        // For example, 7 falls in "6-10" and 0 or negative counts in "0".
        if (count <= 0) return "0";
        if (count <= 5) return "1-5";
        if (count <= 10) return "6-10";
        if (count <= 20) return "11-20";
        if (count <= 50) return "21-50";
        return "51+";
    }

    void Start()
    {
        ProductLine.GAPointEventSignin();
        PayOffline();
    }

    private void PayOffline()
    {
        // Reading Data first makes sure Load has run and measured awaySeconds before it is read.
        UserData state = Data;
        double away = awaySeconds;
        // Zeroed at once so the same absence pays only once.
        awaySeconds = 0;
        if (away < offlineMinSeconds)
        {
            return;
        }
        BigInteger dps = 0;
        for (int i = 0; i < state.lineLevels.Count; i++)
        {
            // Only lines with a level and at least one wheel earn anything.
            if (state.lineLevels[i] > 0 && state.lineWheels[i] > 0)
            {
                dps = dps + GameAlgorithm.GetProductLineDPS(state.lineLevels[i], i, state.lineWheels[i]);
            }
        }
        // Half the online rate for up to two hours. Seconds are scaled to milliseconds to keep the
        // fraction: dps 100 and 90.5 s give 100 * 90500 / 2000 = 4525.
        BigInteger profit = dps * (long)(Math.Min(away, offlineMaxSeconds) * 1000) / 2000;
        // Nothing is shown when the profit is zero or no panel is assigned.
        if (profit > 0 && offlinePanel)
        {
            offlinePanel.Show();
            offlinePanel.Initialize(profit);
        }
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            case UniEventType.OnUpdateMoney:
                // content must be a boxed BigInteger; unboxing any other type throws
                // InvalidCastException. A negative amount lowers the money.
                Data.money = (GetMoney() + (BigInteger)arg.content).ToString();
                Save();
                break;
            case UniEventType.OnUpdateExperience:
                Data.experience = (GetExperience() + (BigInteger)arg.content).ToString();
                Save();
                // Opens the panel only if it is not already showing. Experience is not reset here;
                // ExpReset and Levelup are separate calls.
                if (GetExperience() >= GetCurrentLevelupNeed() && levelUpPanel && !levelUpPanel.gameObject.activeSelf)
                {
                    levelUpPanel.Show();
                }
                break;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Saving on pause stamps lastSave with the time the app left, which later sets the offline
        // duration.
        if (pause)
        {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Save();
        // Clearing the cache makes the next access reload from the file.
        data = null;
    }
}
