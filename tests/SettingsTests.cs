/*
 * Walks the settings and rating panels through clicks. The settings window pops in with a scale
 * animation, and the language list keeps exactly one selection, which also sets LeanLocalization's
 * current language. The privacy panel is created as a new child of the canvas on top of settings.
 * The rate button opens the store page and closes settings. The rating panel lights stars up to
 * the one tapped, and a moving finger hint runs until it is tapped.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Rate is a click-command prefix, not a path, so star names are appended directly to it.
    /// </summary>
    const string Settings = "Canvas/SettingPanel", Languages = "Canvas/LanguagePanel/window/languages/", Rate = "click Canvas/EvaluatePanel/window/";

    [Fact]
    public void SettingsPopInPickOneLanguageRateAndShowPrivacy()
    {
        StartPlaying();
        Play("wait 1", "click Canvas/hud/settings", "wait 0.1");
        // At 0.1 s the window scale is still between 0.1 and 0.99, which shows the pop-in
        // animation is under way.
        Assert.InRange(Obj(Settings + "/window").transform.localScale.x, 0.1f, 0.99f);
        Play("wait 1", "click " + Settings + "/window/close/button", "wait 1");
        Assert.False(Active(Settings));

        Play("click Canvas/hud/settings", "wait 1", "click " + Settings + "/window/language", "wait 1");
        Play("click " + Languages + "Chinese", "click " + Languages + "Japanese");
        foreach (string name in new[] { "English", "Chinese", "Japanese" })
        {
            SelectionButton b = Obj(Languages + name).GetComponent<SelectionButton>();
            bool on = name == "Japanese";
            Assert.Equal(on, b.selected);
            // Only the last language picked is selected and uses the selected button and text
            // colours; the earlier pick reverts to the unselected ones.
            Assert.Equal(on ? b.OnSelectedBtnColor : b.UnSelectBtnColor, b.btn.color);
            Assert.Equal(on ? b.OnSelectedTxtColor : b.UnSelectTxtColor, b.txt.color);
        }
        Assert.Equal("Japanese", Obj("Localization").GetComponent<LeanLocalization>().CurrentLanguage);
        Play("click Canvas/LanguagePanel/window/close/button", "wait 1");

        Play("click " + Settings + "/window/privacy", "wait 1");
        Transform canvas = Obj("Canvas").transform;
        // The privacy panel is instantiated as the canvas's last child. Closing it hides that
        // object and leaves the settings panel open.
        Transform privacy = canvas.GetChild(canvas.childCount - 1);
        Assert.Equal("PrivacyPanel(Clone)", privacy.name);
        Play("click Canvas/PrivacyPanel(Clone)/window/close/button", "wait 1");
        Assert.False(privacy.gameObject.activeSelf);
        Assert.True(Active(Settings));

        Play("click " + Settings + "/window/rate", "wait 1");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.cyvabex.hamsterpowerplant", log);
        Assert.False(Active(Settings));
    }

    [Fact]
    public void StarsLightUpToTheTappedOneAndTheHintRunsUntilTapped()
    {
        StartPlaying();
        Play("wait 1", "click Canvas/hud/rate", "wait 0.2");
        EvaluatePanel panel = Obj("Canvas/EvaluatePanel").GetComponent<EvaluatePanel>();
        RectTransform finger = Obj("Canvas/EvaluatePanel/window/finger").GetComponent<RectTransform>();
        Vector2 before = finger.anchoredPosition;
        Play("wait 0.1");
        // The hint is enabled and moves within 0.1 s of the panel opening.
        Assert.True(finger.GetComponent<Image>().enabled && before != finger.anchoredPosition);

        Play(Rate + "star_4", Rate + "star_2");
        Assert.Equal(2, panel.star);
        for (int i = 0; i < 5; i++)
        {
            // Tapping star_4 and then star_2 leaves a rating of 2: stars 0 and 1 take onColor and
            // the rest take offColor.
            Assert.Equal(i < 2 ? panel.onColor : panel.offColor, panel.stars[i].color);
        }
        Play(Rate + "finger");
        Assert.False(finger.gameObject.activeSelf);
    }
}
