using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StorageTests : GameTest
{
    const string Panel = "StorageUpgradePanel/window/";

    static float Boost<T>(string path, string field) where T : Component
    {
        // GetComponentInChildren takes the first match under the path. A field that is neither a
        // Tween nor a float fails the cast.
        object v = typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Obj(path).GetComponentInChildren<T>());
        return v is Tween t ? t.timeScale : (float)v;
    }

    static float Belt() => Boost<ConveyorUpAnimation>("scroll/content/conveyor", "tw");
    static float Scroll() => Boost<UVScroll>("scroll/content/conveyor/uv", "speedScale");
    static float Delivery() => Boost<Storage>("Canvas/storage", "boost");
    static float Battery() => Boost<Battery>("scroll/content/line_0", "boost");

    [Fact]
    public void StorageUpgradeTakesTheCostAndRaisesTheLevel()
    {
        StartPlaying();
        GiveMoney(1000);
        Play("wait 1", "click Canvas/storage/upgrade", "wait 1");
        Assert.True(Obj("storage/upgrade").GetComponent<Button>().interactable);
        Assert.True(Active("storage/upgrade/hint"));
        Assert.Equal("Level:1", Text(Panel + "level"));
        // The first upgrade costs 1000, so 1000 pays it exactly and leaves 0. GetStorageLevel
        // returns 1 while the panel shows Level:2.
        Assert.Equal("$1K", Text(Panel + "cost"));
        Assert.Equal("+$ 50", Text(Panel + "profit_next"));
        Assert.Equal("101%", Text(Panel + "spawn_next"));
        Assert.Equal(1f, Belt(), 3);

        Play("click Canvas/" + Panel + "levelup", "wait 1");
        Assert.Equal(1, GameController.GetStorageLevel());
        Assert.True(GameController.GetMoney() == 0);
        Assert.Equal("Level:2", Text(Panel + "level"));
        Assert.Equal("$ 50", Text(Panel + "profit_now"));
        Assert.Equal("101%", Text(Panel + "conveyor_now"));
        Assert.Equal("Lv.2", Text("storage/level"));
        // Each storage level adds 1% belt speed (101%), which shows as a 1.01 time scale.
        Assert.Equal(1.01f, Belt(), 3);
        // The hint object is destroyed, not hidden, once the upgrade is bought.
        Assert.True(Engine.Find("Canvas/storage/upgrade/hint") == null);
        Assert.False(Obj(Panel + "levelup").GetComponent<Button>().interactable);
        Play("wait 70");
        Assert.Equal("$ 250", Text("hud/money"));
    }

    [Fact]
    public void TooLittleMoneyUpgradesNothing()
    {
        StartPlaying();
        GiveMoney(999);
        Play("wait 1", "click Canvas/storage/upgrade", "click Canvas/" + Panel + "levelup", "wait 1");
        Assert.False(Obj("storage/upgrade").GetComponent<Button>().interactable);
        Assert.False(Obj(Panel + "levelup").GetComponent<Button>().interactable);
        // Calling Levelup directly with 999 still upgrades nothing, so the money check is in the
        // method and not only in the disabled buttons.
        Obj("Canvas/StorageUpgradePanel").GetComponent<StorageUpgrade>().Levelup();
        Assert.Equal(0, GameController.GetStorageLevel());
        Assert.True(GameController.GetMoney() == 999);
    }

    [Fact]
    public void SwipingTheConveyorSpeedsTheBeltForTheSlideDuration()
    {
        StartPlaying();
        Play("wait 2", "down Canvas/scroll/content/conveyor", "swipe up", "swipe left");
        // While held, a conveyor swipe doubles the belt, the UV scroll and battery filling, but
        // leaves the storage delivery at 1.
        Assert.Equal(2f, Belt(), 3);
        Assert.Equal(2f, Scroll(), 3);
        Assert.Equal(2f, Battery(), 3);
        Assert.Equal(1f, Delivery(), 3);
        Assert.Equal(1, GameController.GetLeftConveyorSlideCount());
        Play("wait 2", "swipe down");
        // The count reads 1 after the first two swipes and 2 after the swipe made 2 s later.
        Assert.Equal(2, GameController.GetLeftConveyorSlideCount());

        // The list does not scroll while the belt is held.
        Vector2 content = Obj("scroll/content").GetComponent<RectTransform>().anchoredPosition;
        Play("drag Canvas/scroll/content/conveyor 0 100");
        Assert.Equal(content, Obj("scroll/content").GetComponent<RectTransform>().anchoredPosition);
        Play("up Canvas/scroll/content/conveyor", "wait 6");
        // Six seconds after release the speeds are back to 1. The belt is compared to one decimal
        // only, as it is still easing back.
        Assert.Equal(1f, Belt(), 1);
        Assert.Equal(1f, Scroll(), 3);
        Assert.Equal(1f, Battery(), 3);
        Play("drag Canvas/scroll/content/conveyor 0 100");
        Assert.NotEqual(content, Obj("scroll/content").GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void SwipingTheDeliverySpeedsTheStorageOnly()
    {
        StartPlaying();
        Play("wait 2", "down Canvas/storage/delivery", "swipe right");
        Assert.Equal(2f, Delivery(), 3);
        Assert.Equal(1f, Belt(), 3);
        Play("wait 1.5");
        // The delivery boost fades from 2 toward 1 over time rather than ending all at once.
        Assert.InRange(Delivery(), 1.01f, 1.99f);
        Play("up Canvas/storage/delivery", "wait 3", "swipe up");
        // A swipe after "up" has no held press, so nothing speeds up and the conveyor slide count
        // stays 0.
        Assert.Equal(1f, Delivery(), 3);
        Assert.Equal(1f, Belt(), 3);
        Assert.Equal(0, GameController.GetLeftConveyorSlideCount());
    }
}
