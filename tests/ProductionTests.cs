using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

public class ProductionTests : GameTest
{
    const string Line = "Canvas/scroll/content/line_0";

    /// <summary>
    /// Returns the hamster assigned to the numbered wheel. It is null when the wheel has none.
    /// </summary>
    HamsterGenerator Staff(int wheel)
    {
        return Obj(Line + "/wheel_" + wheel).GetComponent<ProductItem>().staff;
    }

    [Fact]
    public void HamstersRunTheWheelsAndFullBatteriesAreSold()
    {
        StartPlaying();
        Play("wait 2");
        Assert.NotNull(Obj(Line + "/claws").GetComponentInChildren<Claw>());
        Play("wait 8");
        HamsterGenerator first = Staff(0);
        // Ten seconds in, the first hamster is on its wheel, but nothing has been sold yet.
        Assert.True(first.onPosition);
        Assert.True(GameController.GetMoney() == 0);

        // Endurance runs out after 25 s on the wheel: the hamster falls, shows its emoji, runs off,
        // and the empty wheel gets a new hamster.
        Play("wait 26");
        Assert.True(first.runAway);
        Assert.True(first.emoji.gameObject.activeSelf);
        Play("wait 10");
        Assert.NotNull(Staff(0));
        // NotSame proves the wheel got a new HamsterGenerator instance rather than the old one
        // returning.
        Assert.NotSame(first, Staff(0));

        // The battery fills one profit a turn, then goes along the conveyor and is sold.
        Assert.True(GameController.GetMoney() == 0);
        Play("wait 24");
        Assert.Equal("$ 200", Text("hud/money"));
        // The sale shows a floating "10", the line's profit. The next battery has started filling
        // again, so its progress is below half.
        Assert.Contains(Obj(Line).GetComponentsInChildren<MoneyTextAnimation>(true), m => m.text.text == "10");
        Assert.True(Obj(Line).GetComponentInChildren<Battery>().progress.Value < 0.5f);
    }

    WheelAnimation Wheel(int k)
    {
        return Obj(Line + "/wheel_" + k).GetComponent<WheelAnimation>();
    }

    [Fact]
    public void ATapSpeedsUpTheLineThenDecaysAndAnEmptyWheelStops()
    {
        StartPlaying(() =>
        {
            // Seeding Unity's random generator makes which wheels have hamsters at a given time
            // repeat from run to run.
            UnityEngine.Random.InitState(1);
            for (int k = 1; k < 10; k++) GameController.ProductLineWheelUnlock(0);
        });
        Play("wait 4");
        ProductItem[] items = Obj(Line).GetComponentsInChildren<ProductItem>();
        // Before the tap WheelSpeed is 2. The tap sets it to 1 on all ten wheels at once, while
        // hamster animation timeScale goes from 1 to 2. The two values move in opposite
        // directions.
        Assert.Equal(2f, Wheel(0).WheelSpeed, 3);
        Play("click " + Line + "/wheel_0");
        foreach (ProductItem item in items)
        {
            Assert.Equal(1f, item.GetComponent<WheelAnimation>().WheelSpeed, 3);
            Assert.True(item.workable);
        }
        Play("wait 3.5");
        // After 3.5 s the boost has worn off and the last wheel is back near 2.
        Assert.InRange(Wheel(9).WheelSpeed, 1.9f, 2.1f);
        // Wheels still waiting for a hamster stop once the boost is over.
        ProductItem empty = items.First(p => !p.staff);
        Assert.False(empty.workable);
        // The empty wheel's z rotation is the same before and after half a second, which shows it
        // stopped rather than slowed.
        float angle = empty.transform.rotation.eulerAngles.z;
        Play("wait 0.5");
        Assert.Equal(angle, empty.transform.rotation.eulerAngles.z);

        // The running hamsters' animation follows the boost.
        Play("wait 5");
        HamsterGenerator running = items.Select(p => p.staff).First(h => h && h.onPosition);
        Play("click " + Line + "/wheel_5");
        Assert.Equal(2f, running.sp.timeScale);
        Play("wait 3.5");
        Assert.InRange(running.sp.timeScale, 0.9f, 1.1f);
    }

    [Fact]
    public void TheNextWheelIsBoughtOnlyWhenAffordable()
    {
        StartPlaying();
        // With no money, clicking the ready spot leaves wheel 1 locked and the wheel count at 1.
        Play("wait 2", "click " + Line + "/wheel_1/ready", "wait 1");
        ProductItem next = Obj(Line + "/wheel_1").GetComponent<ProductItem>();
        Assert.Equal(WheelState.locked, next.State);
        Assert.Equal(1, GameController.GetProductLineWheelCount(0));

        GiveMoney(150);
        Play("wait 0.2");
        // The state changes to readyTOUnlock on its own within 0.2 s of the balance reaching the
        // 100 cost.
        Assert.Equal(WheelState.readyTOUnlock, next.State);
        Assert.True(Active(Line + "/wheel_1/lock/cost"));
        Assert.Equal("100", Text(Line + "/wheel_1/lock/cost"));
        Play("click " + Line + "/wheel_1/ready", "wait 2");
        Assert.Equal(WheelState.unlock, next.State);
        Assert.False(Active(Line + "/wheel_1/lock"));
        // 150 − 100 = 50 left. The second wheel doubles the rate to 10/s and the next wheel costs
        // 200.
        Assert.True(GameController.GetMoney() == 50);
        Assert.Equal(2, GameController.GetProductLineWheelCount(0));
        Assert.Equal("10/s", Text(Line + "/dps/text"));
        Assert.NotNull(Staff(1));
        Assert.Equal("200", Text(Line + "/wheel_2/lock/cost"));
        Assert.Equal(WheelState.locked, Obj(Line + "/wheel_2").GetComponent<ProductItem>().State);
        Assert.False(Obj(Line + "/wheel_1/ready").GetComponent<Image>().enabled);

        GiveMoney(200);
        Play("wait 0.2", "click " + Line + "/wheel_1/ready", "wait 1");
        // wheel_1's ready spot is hidden once bought. Clicking it again with 250 buys nothing,
        // because wheel 2 has its own spot.
        Assert.True(GameController.GetMoney() == 250);
        Assert.Equal(2, GameController.GetProductLineWheelCount(0));
    }

    [Fact]
    public void AWheelAffordableOnLoadShowsReady()
    {
        StartPlaying();
        GiveMoney(100);
        // Start restarts from the saved game, so the 100 granted before must already mark wheel 1
        // as affordable on load.
        Start();
        Play("wait 2");
        Assert.Equal(WheelState.readyTOUnlock, Obj(Line + "/wheel_1").GetComponent<ProductItem>().State);
    }
}
