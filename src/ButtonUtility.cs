/*
 * Greys a button in or out. It toggles the button's UIEffect and its interactable flag, and sets
 * the alpha of the label and the optional image to 1 when enabled or 0.5 when disabled, keeping
 * their RGB unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
public static class ButtonUtility
{
    public static void SetInteraction(bool interactable, Button btn, Text txt,Image img =null)
    {
        // A missing UIEffect is skipped, but txt is always dereferenced, so it must be non-null.
        UIEffect effect = btn.GetComponent<UIEffect>();
        if (effect) effect.enabled = interactable;
        if (interactable)
        {
            btn.interactable = true;
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1);
            if (img)
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
            }
            
        }
        else
        {
            
            btn.interactable = false;
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0.5f);
            if (img)
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.5f);
            }
        }
    }
}
