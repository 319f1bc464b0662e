/*
 * Maps a value onto an image's fill amount, clamped to 0..1; reading returns the current fill.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BatteryProgressNew : MonoBehaviour
{
    public Image progress;
    private float value;
    public float Value
    {
        get
        {
            return progress.fillAmount;
        }
        set
        {
            progress.fillAmount = Mathf.Clamp(value, 0, 1);
        }
    }
}
