/*
 * Switches a button between enabled and disabled looks. Enabled clears its material and tints the
 * texts and optional image gold. Disabled applies a gray material, loaded once from Resources, and
 * tints them half-transparent black.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtility
{
    private static Material mat_gray;

    /// <summary>
    /// txts must not be null but may be empty; img may be left out.
    /// </summary>
    public static void SetButtonInteraction(bool interactable, Button btn, Text[] txts, Image img = null)
    {
        if (mat_gray == null)
        {
            mat_gray = Resources.Load<Material>("Material/Mat_Gray");
        }

        Color normal;
        ColorUtility.TryParseHtmlString("#FED15C", out normal);

        if (interactable)
        {
            btn.interactable = true;
            btn.image.material = null;
            for (int i = 0; i < txts.Length; i++)
            {
                txts[i].color = normal;
            }
            if (img)
            {
                img.color = normal;
            }
        }
        else
        {
            btn.interactable = false;
            btn.image.material = mat_gray;
            Color normalColor = new Color(Color.black.r, Color.black.g, Color.black.b, .5f);
            for (int i = 0; i < txts.Length; i++)
            {
                txts[i].color = normalColor;
            }
            if (img)
            {
                img.color = normalColor;
            }
        }
    }
}
