/*
 * Drives the game with scripted input to check the first-run tutorial, the affordability hints and
 * the touch filter that cuts a hole in the tutorial mask. Each test starts the game, passes
 * commands such as wait, click, down, swipe and up to Play, and then checks object activity,
 * component state, Guide.Step and the event log.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Path of the first production line; wheel and button paths are built by appending to it.
    /// </summary>
    const string Line = "Canvas/scroll/content/line_0";
    const string Tip = "guide/finger/tip";

    /// <summary>
    /// Reads the conveyor animation's private tw field by reflection so tests can ask whether the
    /// belt is playing; a renamed field makes GetField return null and this throw.
    /// </summary>
    static Tween Belt() => (Tween)typeof(ConveyorUpAnimation).GetField("tw", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
        .GetValue(Obj("scroll/content/conveyor").GetComponent<ConveyorUpAnimation>());

    /// <summary>
    /// While step 0 waits, the hamster animation is frozen at timeScale 0, so 30 more seconds leave
    /// endurance full and the wheel unrotated; each gesture then raises Guide.Step by one, up to 3.
    /// </summary>
    [Fact]
    public void NewPlayerIsGuidedThroughWheelConveyorAndDelivery()
    {
        Start();
        Play("wait 8");
        HamsterGenerator first = Obj(Line + "/wheel_0").GetComponent<ProductItem>().staff;
        Assert.True(Active(Tip) && first.onPosition);
        Assert.Equal(0f, first.sp.timeScale);
        Assert.False(Obj("Canvas/scroll").GetComponent<ScrollRect>().vertical);
        Play("wait 30");
        Assert.Equal(first.enduranceMax, first.currentEndurance);
        Assert.Equal(0f, Obj(Line + "/wheel_0").transform.rotation.eulerAngles.z);

        Play("click " + Line + "/wheel_0");
        Assert.Equal(1, Guide.Step);
        Assert.False(Active(Tip));
        Assert.True(Obj("Canvas/scroll").GetComponent<ScrollRect>().vertical);
        Assert.True(first.sp.timeScale > 0);
        Play("wait 40");
        Assert.Equal("SWIPE", Text(Tip));
        Assert.False(Belt().IsPlaying());
        // The swipe is bracketed by down and up on the conveyor itself, and only then does the
        // belt tween start.
        Play("down Canvas/scroll/content/conveyor", "swipe up", "up Canvas/scroll/content/conveyor");
        Assert.Equal(2, Guide.Step);
        Assert.True(Belt().IsPlaying());
        Assert.False(Active(Tip));
        Play("wait 40");
        Assert.True(Active(Tip));
        // The parachute is held back for the whole first session and appears only after the next
        // start.
        Assert.Null(Obj("Canvas").GetComponentInChildren<Parachute>());
        Play("down Canvas/storage/delivery", "swipe right", "up Canvas/storage/delivery");
        Assert.Equal(3, Guide.Step);
        Assert.Equal(GuideType.FlowGuideComplete, GameController.GetGuideType());
        // Log lines are matched by their ending, so each step must have logged its own event.
        foreach (string e in new[] { "Guide_ClickWheel", "Guide_SliceTransform", "Guide_SliceStoage", "Tutorial_Complete 1", "tutorial_completion 1" })
            Assert.Contains(log, l => l.EndsWith(e));

        // The next start: no tutorial, and the parachute comes.
        Start();
        Play("wait 50");
        Assert.False(Active("guide/finger"));
        Assert.NotNull(Obj("Canvas").GetComponentInChildren<Parachute>());
    }

    [Fact]
    public void TappingTheFingerEndsItsStep()
    {
        Start();
        // Tapping the finger also ends step 0 and unlocks scrolling.
        Play("wait 8", "click Canvas/guide/finger");
        Assert.Equal(1, Guide.Step);
        Assert.True(Obj("Canvas/scroll").GetComponent<ScrollRect>().vertical);
    }

    [Fact]
    public void AnEarlyDeliverySwipeStillCompletesTheTutorial()
    {
        Start(() => GameController.SetGuideStep(2));
        // Down and swipe on the delivery, with no following up, are enough to finish from step 2.
        Play("wait 2", "down Canvas/storage/delivery", "swipe right");
        Assert.Equal(3, Guide.Step);
        Assert.Equal(GuideType.FlowGuideComplete, GameController.GetGuideType());
    }

    [Fact]
    public void HintsShowWhileAffordableAndGoOnceDone()
    {
        string[] hints = { Line + "/wheel_1/hint", Line + "/button/hint", "Canvas/storage/upgrade/hint" };
        // With 1000 given, all three hints show; after 850 is taken back, only the wheel hint
        // stays. A finished action's hint is destroyed, not hidden, so Engine.Find returns null.
        StartPlaying();
        Play("wait 2");
        foreach (string h in hints) Assert.False(Active(h));
        GiveMoney(1000);
        Play("wait 1");
        foreach (string h in hints) Assert.True(Active(h), h);
        GiveMoney(-850);
        Play("wait 1");
        Assert.True(Active(hints[0]));
        Assert.False(Active(hints[1]) || Active(hints[2]));
        Play("click " + Line + "/wheel_1/ready", "wait 1");
        Assert.Null(Engine.Find(hints[0]));
        GiveMoney(1000);
        Play("wait 1", "click " + Line + "/button", "click Canvas/LineUpgradePanel/window/levelup", "wait 1");
        Assert.Null(Engine.Find(hints[1]));
    }

    [Fact]
    public void UnlockingALineHintShowsAtItsLevel()
    {
        StartPlaying(() => { GameController.Levelup(); GameController.Levelup(); });
        Play("wait 2");
        Assert.False(Active("scroll/content/line_1/button/hint"));
        // After two level-ups, the hint for unlocking line_1 stays hidden until 6000 money is
        // given.
        GiveMoney(6000);
        Play("wait 1");
        Assert.True(Active("scroll/content/line_1/button/hint"));
    }

    [Fact]
    public void UnmaskFilterLetsTouchesThroughItsTargetOnly()
    {
        StartPlaying();
        GameObject hole = new GameObject("hole");
        hole.transform.SetParent(Obj("Canvas").transform, false);
        hole.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        Unmask unmask = hole.AddComponent<Unmask>();
        // With no target, every point is valid. With the 100 by 100 hole, 40,-40 falls inside and
        // is rejected, while 60,0 falls outside and is accepted. A deactivated target makes every
        // point valid again.
        UnmaskRaycastFilter filter = new GameObject("filter").AddComponent<UnmaskRaycastFilter>();
        Vector2 center = hole.transform.position;
        Assert.True(filter.IsRaycastLocationValid(center, null));
        filter.targetUnmask = unmask;
        Assert.False(filter.IsRaycastLocationValid(center + new Vector2(40, -40), null));
        Assert.True(filter.IsRaycastLocationValid(center + new Vector2(60, 0), null));
        hole.SetActive(false);
        Assert.True(filter.IsRaycastLocationValid(center, null));
    }
}
