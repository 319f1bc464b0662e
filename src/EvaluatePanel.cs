using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rating panel: the first `star` stars are lit.
/// </summary>
public class EvaluatePanel : NormalPanel
{
    public Image[] stars;
    public Color onColor = Color.white;
    public Color offColor = Color.gray;
    public int star;

    public void SetStar(int star)
    {
        this.star = star;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].color = i < star ? onColor : offColor;
        }
    }
}
