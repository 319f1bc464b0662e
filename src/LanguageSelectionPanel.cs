/*
 * Switches the active localization language to the named one through LeanLocalization.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionPanel : NormalPanel
{
    public LeanLocalization local;

    public void SetLanguage(string lang)
    {
        local.SetCurrentLanguage(lang);
    }
}
