using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LineTests : GameTest
{
    const string Line0 = "Canvas/scroll/content/line_0";
    const string Line1 = "Canvas/scroll/content/line_1";
    const string Ad = Line1 + "/ADUnlock(Clone)";
    const string Unlock = "Canvas/UnlockLinePanel/window/unlock";
    const string Upgrade = "Canvas/LineUpgradePanel/window/levelup";

    /// <summary>
    /// Reads the interactable flag of the Button on the object at the given path; Obj must find an
    /// object that has a Button.
    /// </summary>
    static bool Enabled(string path)
    {
        return Obj(path).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Calls GameController.Levelup once per step, so level 2 means two level-ups from the start.
    /// </summary>
    static void StartAtLevel(int level)
    {
        for (int i = 0; i < level; i++) GameController.Levelup();
    }

    [Fact]
    public void ALineIsUnlockedWithMoney()
    {
        StartPlaying(() => StartAtLevel(2));
        GiveMoney(4000);
        Play("wait 1", "click " + Line1 + "/button", "wait 1");
        Assert.Equal("UNLOCK", Text(Line1 + "/button/text"));
        Assert.Equal("5.0K", Text(Unlock + "/text"));
        Assert.False(Enabled(Unlock));
        Play("click " + Unlock, "wait 1");
        Assert.Equal(0, GameController.GetProductLineLevel(1));

        // The second grant brings the balance to 6000, so paying 5000 for the unlock leaves the
        // 1000 asserted below.
        GiveMoney(2000);
        Play("click Canvas/UnlockLinePanel/window/close/button", "wait 1", "click " + Line1 + "/button", "wait 1");
        Assert.True(Enabled(Unlock));
        Play("click " + Unlock, "wait 1");
        Assert.Equal(1, GameController.GetProductLineLevel(1));
        Assert.Equal(1, GameController.GetProductLineWheelCount(1));
        Assert.True(GameController.GetMoney() == 1000);
        Assert.False(Active("Canvas/UnlockLinePanel"));
        // Unlocking a line also opens the new-hamster panel for the next stage.
        Assert.Equal("stage2", Text("NewHamsterPanel/window/stage"));
        Assert.Equal("UPGRADE", Text(Line1 + "/button/text"));
        Assert.Equal("80", Obj(Line1).GetComponent<ProductLine>().showMoneyText);
        Play("wait 2");
        // Two seconds after the unlock, a hamster is assigned to the new line's first wheel.
        Assert.NotNull(Obj(Line1 + "/wheel_0").GetComponent<ProductItem>().staff);
    }

    [Fact]
    public void ALineIsUnlockedEarlyWithAds()
    {
        StartPlaying();
        Play("wait 1");
        // At player level 0 the unlock needs two ads; each click watches one and moves the counter
        // from 0/2 to 1/2, then to the unlock.
        Assert.Equal("0/2", Text(Ad + "/state"));
        Play("click " + Ad, "wait 1");
        Assert.Equal("1/2", Text(Ad + "/state"));
        Assert.Equal(0, GameController.GetProductLineLevel(1));
        Play("click " + Ad, "wait 1");
        Assert.Equal(1, GameController.GetProductLineLevel(1));
        // After the second ad the button object is destroyed, and the log must hold no exception
        // from that teardown.
        Assert.Null(Engine.Find(Ad));
        Assert.True(Active("Canvas/NewHamsterPanel"));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AdUnlockNeedsOneAdWhenOneLevelShortAndAReadyAd()
    {
        StartPlaying(() => StartAtLevel(1));
        Play("wait 1");
        Assert.Equal("0/1", Text(Ad + "/state"));
        Assert.Null(Engine.Find("Canvas/scroll/content/line_2/ADUnlock(Clone)"));
        try
        {
            // With no ready video the click disables the button and records no watch. The flag is
            // restored in finally so a failed assertion cannot leave it off for the rest of the
            // run.
            AdNetwork.RewardedVideo.IsReady = false;
            Play("wait 0.1", "click " + Ad, "wait 0.1");
            Assert.False(Enabled(Ad));
            Assert.Equal(0, GameController.GetUnlockLineWatchCount(1));
        }
        finally
        {
            AdNetwork.RewardedVideo.IsReady = true;
        }
        Play("wait 0.1", "click " + Ad, "wait 1");
        Assert.Equal(1, GameController.GetProductLineLevel(1));
    }

    [Fact]
    public void ALineIsUpgraded()
    {
        StartPlaying();
        GiveMoney(450);
        Play("wait 1");
        Assert.Equal("UPGRADE", Text(Line0 + "/button/text"));
        Play("click " + Line0 + "/button", "wait 1");
        // Worked costs: 450 pays the $200 upgrade, leaving 250. That pays the next one at $230,
        // leaving 20. The third upgrade costs more than 20, so its button and the line button go
        // grey and the click that follows changes nothing.
        Assert.Equal("level 1", Text("LineUpgradePanel/window/level"));
        Assert.Equal("$200", Text(Upgrade + "/text"));
        // Profit rises from 10 to 11 per level, matching "+ 1".
        Assert.Equal("10", Text("LineUpgradePanel/window/profit_now"));
        Assert.Equal("+ 1", Text("LineUpgradePanel/window/profit_next"));
        Assert.Equal("+ 20", Text("LineUpgradePanel/window/capacity_next"));
        Assert.Equal("103%", Text("LineUpgradePanel/window/entry_next"));
        Play("click " + Upgrade, "wait 0.1");
        Assert.Equal(2, GameController.GetProductLineLevel(0));
        Assert.True(GameController.GetMoney() == 250);
        Assert.Equal("level 2", Text("LineUpgradePanel/window/level"));
        Assert.Equal("$230", Text(Upgrade + "/text"));
        Assert.Equal("11", Obj(Line0).GetComponent<ProductLine>().showMoneyText);
        Play("click " + Upgrade, "wait 0.1");
        Assert.Equal(3, GameController.GetProductLineLevel(0));
        Assert.Equal("6/s", Text(Line0 + "/dps/text"));
        Assert.False(Enabled(Upgrade));
        Assert.False(Enabled(Line0 + "/button"));
        Play("click " + Upgrade, "wait 0.1");
        Assert.Equal(3, GameController.GetProductLineLevel(0));
        Assert.True(GameController.GetMoney() == 20);
        // Adding 300 brings the balance to 320, and the button turns back on within a tick without
        // reopening the panel.
        GiveMoney(300);
        Play("wait 0.1");
        Assert.True(Enabled(Upgrade));
    }

    [Fact]
    public void UpgradesCountWhileTheBatteryIsAwayAndStopAtMax()
    {
        StartPlaying(() =>
        {
            // Each loop starts at 1, so the line gets 48 level-ups (from 1 to 49) and 9 more
            // wheels (10 in all).
            for (int i = 1; i < 49; i++) GameController.ProductLineLevelup(0);
            for (int k = 1; k < 10; k++) GameController.ProductLineWheelUnlock(0);
        });
        GiveMoney(BigInteger.Parse("1000000000"));
        ProductLine line = Obj(Line0).GetComponent<ProductLine>();
        Play("wait 1", "click " + Line0 + "/button");
        // Waits at most 600 × 0.1 s = 60 s for line_on to turn false before upgrading. The upgrade
        // must still count when made in that state.
        for (int i = 0; i < 600 && line.line_on; i++) Play("wait 0.1");
        Assert.False(line.line_on);
        Play("click " + Upgrade, "wait 0.1");
        // Level 50 is the cap: both buttons then read MAX, and further clicks change neither the
        // level nor the balance.
        Assert.Equal(50, GameController.GetProductLineLevel(0));
        Assert.Equal("MAX", Text(Upgrade + "/text"));
        Assert.Equal("Max", Text("LineUpgradePanel/window/profit_next"));
        Assert.False(Enabled(Upgrade));
        Play("wait 3");
        Assert.Equal("MAX", Text(Line0 + "/button/text"));
        BigInteger money = GameController.GetMoney();
        Play("click " + Upgrade, "click " + Line0 + "/button", "wait 0.1");
        Assert.Equal(50, GameController.GetProductLineLevel(0));
        Assert.True(GameController.GetMoney() == money);
    }
}
