/*
 * Settings popup: Evaluate opens a fixed store page URL and closes the panel, and Privacy spawns a
 * copy of the privacy prefab under the panel's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using KLFrame;

[DisallowMultipleComponent]
public class SettingPanel : NormalPanel
{
    public LanguageSelectionPanel languagePanel;
    public PanelClose closer;
    public GameObject privacy;
    public void Initialize()
    {
    }

    public void Evaluate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.cyvabex.hamsterpowerplant");
        closer.Close();
    }

    public void Privacy()
    {
        GameObject go = Instantiate(privacy);
        go.transform.SetParent(transform.parent);
    }
}
