/*
 * Covers level-up, offline and parachute rewards, each paid once or doubled after a rewarded ad,
 * plus the random-buff notice. Experience is injected through the Observer event that the game
 * listens to. Saved data is read back from the "userData" file. Offline time is simulated by
 * moving the saved lastSave timestamp back inside the callback passed to Start, before the
 * restarted game reads it. Ad readiness is shared state, so the test that turns it off restores it
 * in a finally block.
 */
using System;
using KLFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : GameTest
{
    const string Line1 = "Canvas/scroll/content/line_1/";

    static void GiveExperience(BigInteger amount)
    {
        // Sends an OnUpdateExperience event with the amount and a null sender, the same way the
        // game reports gained experience.
        Observer.Send(null, UniEventType.OnUpdateExperience, amount);
    }

    static UserData Saved()
    {
        return FileUtility.Load<UserData>("userData");
    }

    /// <summary>
    /// lastSave is stored in ticks. One hour is 3600 × TimeSpan.TicksPerSecond (10,000,000) =
    /// 36,000,000,000 ticks subtracted. The change only matters if written before the game loads,
    /// hence it runs inside Start's callback.
    /// </summary>
    static void ShiftLastSave(double seconds)
    {
        UserData saved = Saved();
        saved.lastSave -= (long)(seconds * TimeSpan.TicksPerSecond);
        FileUtility.Save(saved, "userData");
    }

    [Fact]
    public void LevelUpPaysHalfTheNeedOrTwiceAfterAnAd()
    {
        StartPlaying();
        Play("wait 1");
        Assert.Equal("0/2", Text(Line1 + "ADUnlock(Clone)/state"));
        GiveExperience(500);
        Play("wait 1");
        // A level needing 500 experience offers half (250) for x1, or twice that (500) with an ad.
        Assert.Equal("$250", Text("LevelUpPanel/window/x1/text"));
        Assert.Equal("$500", Text("LevelUpPanel/window/x2/text"));
        Play("click Canvas/LevelUpPanel/window/x1", "wait 1");
        Assert.False(Active("Canvas/LevelUpPanel"));
        Assert.Equal(1, GameController.GetLevel());
        // Level 1 also drops the line-1 ad requirement from 0/2 to 0/1, and the spent experience
        // is saved as "0".
        Assert.True(GameController.GetMoney() == 250);
        Assert.Equal("0", Saved().experience);
        Assert.Equal("0/1", Text(Line1 + "ADUnlock(Clone)/state"));

        GiveExperience(1000);
        Play("wait 1", "click Canvas/LevelUpPanel/window/x2", "wait 1");
        Assert.Contains("[Ads] rewarded video LevelUp", log);
        Assert.Equal(2, GameController.GetLevel());
        // At level 1 the need is 1000, so x2 pays 1000 and the balance becomes 250 + 1000 = 1250.
        // Level 2 removes the ad button and the line offers a money unlock.
        Assert.True(GameController.GetMoney() == 1250);
        Assert.Null(Engine.Find(Line1 + "ADUnlock(Clone)"));
        Assert.Equal("UNLOCK", Text(Line1 + "button/text"));
    }

    [Fact]
    public void ProgressSurvivesARestartAndTimeAwayPaysOffline()
    {
        StartPlaying();
        GiveMoney(1100);
        GiveExperience(500);
        // One step sequence: take the 250 level-up reward, tap a wheel, buy wheel 1 for 100, and
        // upgrade storage for 1000. 1100 + 250 − 100 − 1000 leaves the 250 seen after the restart.
        Play("wait 1", "click Canvas/LevelUpPanel/window/x1", "click Canvas/scroll/content/line_0/wheel_0",
            "click Canvas/scroll/content/line_0/wheel_1/ready", "click Canvas/storage/upgrade",
            "click Canvas/StorageUpgradePanel/window/levelup", "wait 1");

        Start(() => ShiftLastSave(3600));
        Play("wait 1");
        Assert.Equal("$ 250", Text("hud/money"));
        Assert.Equal(1, GameController.GetLevel());
        Assert.Equal(2, GameController.GetProductLineWheelCount(0));
        Assert.Equal("10/s", Text("scroll/content/line_0/dps/text"));
        Assert.Equal("Lv.2", Text("storage/level"));
        Assert.Equal(GuideType.FlowGuideComplete, GameController.GetGuideType());
        // The single wheel tap before the restart is reported at start-up as the 1-5 bucket.
        Assert.Contains(log, l => l.Contains("WhenStart_WheelClick_Num:1-5"));
        // One wheel at 5/s before the restart, a second bought: 10/s, half of that for an hour.
        Assert.Equal("18.0K", Text("OfflinePanel/window/x1/text"));
        // 18.0K is 5/s × 3600 s; x2 offers double.
        Assert.Equal("36.0K", Text("OfflinePanel/window/x2/text"));
        Play("click Canvas/OfflinePanel/window/x1", "wait 1");
        BigInteger paid = GameController.GetMoney() - 250;
        // The slack of 10 allows for the brief time that passes after the restart. Offline money
        // is also added to saved experience in full, which pushes the player into the level-up
        // panel.
        Assert.True(paid >= 18000 && paid < 18010);
        Assert.Equal(paid.ToString(), Saved().experience);
        Assert.False(Active("Canvas/OfflinePanel"));
        Assert.True(Active("Canvas/LevelUpPanel"));
    }

    [Fact]
    public void WithoutAReadyAdTheDoubleButtonIsOff()
    {
        StartPlaying();
        GiveExperience(500);
        AdNetwork.RewardedVideo.IsReady = false;
        try
        {
            Play("wait 1", "click Canvas/LevelUpPanel/window/x2", "wait 1");
            // With no ready ad, x2 is not interactable and the level stays 0. Once readiness is
            // back, the same click pays 2 × 250 = 500.
            Assert.False(Obj("LevelUpPanel/window/x2").GetComponent<Button>().interactable);
            Assert.Equal(0, GameController.GetLevel());
        }
        finally
        {
            AdNetwork.RewardedVideo.IsReady = true;
        }
        Play("wait 1", "click Canvas/LevelUpPanel/window/x2", "wait 1");
        Assert.True(GameController.GetMoney() == 500);
    }

    [Fact]
    public void OfflineEarningsNeedAMinuteAwayAndStopAtTwoHours()
    {
        StartPlaying();
        Start(() => ShiftLastSave(30));
        Play("wait 1");
        // 30 s away is under the one-minute minimum, so no offline panel opens.
        Assert.False(Active("Canvas/OfflinePanel"));
        Start(() => ShiftLastSave(36000));
        Play("wait 1", "click Canvas/OfflinePanel/window/x2", "wait 1");
        Assert.Contains("[Ads] rewarded video Offline", log);
        // 36000 s (10 h) is capped at 7200 s. Worked: 2.5/s × 7200 = 18000, doubled by the ad to
        // 36000.
        Assert.True(GameController.GetMoney() == 36000);
    }

    [Fact]
    public void ParachuteAfterTheTutorialPaysAFifthOfTheNeed()
    {
        Start();
        // A plain Start shows no parachute in 50 s; only the StartPlaying run below gets one.
        Play("wait 50");
        Assert.Null(Engine.Find("Canvas/Parachute(Clone)"));

        // The seed fixes the random event so its timing and payout repeat.
        UnityEngine.Random.InitState(1);
        StartPlaying();
        Play("wait 46");
        BigInteger before = GameController.GetMoney();
        BigInteger exp = BigInteger.Parse(Saved().experience);
        Play("click Canvas/Parachute(Clone)");
        Assert.Null(Engine.Find("Canvas/Parachute(Clone)"));
        // At level 0 the need is 500, so a fifth is $100, or $200 after an ad. Each payout also
        // raises saved experience by the same amount.
        Assert.Equal("$100", Text("RandomEventPanel/window/x1/text"));
        Assert.Equal("$200", Text("RandomEventPanel/window/x2/text"));
        Play("click Canvas/RandomEventPanel/window/x1");
        Assert.True(GameController.GetMoney() - before == 100);
        Assert.Equal((exp + 100).ToString(), Saved().experience);

        Play("wait 75");
        before = GameController.GetMoney();
        exp = BigInteger.Parse(Saved().experience);
        Play("click Canvas/Parachute(Clone)", "click Canvas/RandomEventPanel/window/x2");
        Assert.Contains("[Ads] rewarded video RandomEvent", log);
        Assert.True(GameController.GetMoney() - before == 200);
        Assert.Equal((exp + 200).ToString(), Saved().experience);

        // The third comes 105 s later and, untapped, goes when its 12 s fall ends.
        Play("wait 106");
        Assert.NotNull(Engine.Find("Canvas/Parachute(Clone)"));
        Play("wait 12");
        Assert.Null(Engine.Find("Canvas/Parachute(Clone)"));
    }

    [Fact]
    public void BuffNoticeShowsItsTextAndIconPulsing()
    {
        StartPlaying();
        RandomBuffPanel panel = Obj("Canvas/RandomBuffPanel").GetComponent<RandomBuffPanel>();
        Sprite icon = new Sprite();
        // Initialize sets the notice text and icon sprite and starts the icon's scale pulse. The
        // scale is about 0.8 at 0.7 s and about 1.0 at 1.4 s.
        panel.Initialize("Speed x2", icon);
        Play("wait 0.7");
        Assert.Equal("Speed x2", Text("RandomBuffPanel/window/text"));
        Transform iconObj = Obj("RandomBuffPanel/window/icon").transform;
        Assert.Same(icon, iconObj.GetComponent<Image>().sprite);
        Assert.InRange(iconObj.localScale.x, 0.79f, 0.81f);
        Play("wait 0.7");
        Assert.InRange(iconObj.localScale.x, 0.99f, 1.01f);

        Play("click Canvas/RandomBuffPanel/window/close/button", "wait 1");
        Assert.False(Active("Canvas/RandomBuffPanel"));
        float paused = iconObj.localScale.x;
        panel.Initialize("Profit x2", icon);
        Play("wait 0.35");
        Assert.Equal("Profit x2", Text("RandomBuffPanel/window/text"));
        // After closing the notice, a second Initialize must start the pulse again: within 0.35 s
        // the scale differs from where it stood when the notice closed.
        Assert.NotEqual(paused, iconObj.localScale.x);
    }
}
