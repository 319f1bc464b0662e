using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

public class ProductionTests : GameTest
{
    const string Line = "Canvas/scroll/content/line_0";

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
        Assert.True(first.onPosition);
        Assert.True(GameController.GetMoney() == 0);

        // Endurance runs out after 25 s on the wheel: the hamster falls, shows its emoji, runs off,
        // and the empty wheel gets a new hamster.
        Play("wait 26");
        Assert.True(first.runAway);
        Assert.True(first.emoji.gameObject.activeSelf);
        Play("wait 10");
        Assert.NotNull(Staff(0));
        Assert.NotSame(first, Staff(0));

        // The battery fills one profit a turn, then goes along the conveyor and is sold.
        Assert.True(GameController.GetMoney() == 0);
        Play("wait 24");
        Assert.Equal("$ 200", Text("hud/money"));
        Assert.Contains(Obj(Line).GetComponentsInChildren<MoneyTextAnimation>(true), m => m.text.text == "10");
        Assert.True(Obj(Line).GetComponentInChildren<Battery>().progress.Value < 0.5f);
    }
}
