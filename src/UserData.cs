using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved state (JsonUtility through FileUtility). Money and experience are digit
/// strings; the line lists hold one entry per product line.
/// </summary>
[Serializable]
public class UserData
{
    public string money = "0";
    public string experience = "0";
    public int level;
    public int storageLevel;
    public List<int> lineLevels = new List<int>();
    public List<int> lineWheels = new List<int>();
    public List<int> lineWatch = new List<int>();
    public int guideStep;
    public GuideType guideType = GuideType.FirstGuide;
    public bool unlockWheel;
    public bool productLineUp;
    public bool unlockProductLine;
    public bool storageUp;
    public int wheelClickCount;
    public int leftConveyorSlideCount;
    public long lastSave;
}
