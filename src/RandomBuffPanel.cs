/*
 * Sets the panel's text and icon before calling Show, so it opens already filled in.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class RandomBuffPanel : NormalPanel
{
    public Text txt;
    public Image img;
    public void Initialize(string text, Sprite icon)
    {
        txt.text = text;
        img.sprite = icon;
        Show();
    }
}
