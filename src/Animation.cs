using System.Collections;
using UnityEngine;

/// <summary>
/// Minimal clip player: moves the object by `move` over `length` seconds, then sends `onEnd`.
/// </summary>
public class Animation : MonoBehaviour
{
    public float length = 1;
    public Vector2 move;
    public string onEnd;
    public string clip;

    public IEnumerator Play(string animation)
    {
        clip = animation;
        RectTransform rect = GetComponent<RectTransform>();
        float elapsed = 0;
        float done = 0;
        while (elapsed < length)
        {
            yield return null;
            if (!this)
            {
                yield break;
            }
            elapsed += Time.deltaTime;
            float t = length > 0 ? Mathf.Clamp01(elapsed / length) : 1;
            // Moves by this frame's share only, so other movement of the object is kept.
            if (rect)
            {
                Vector2 position = rect.anchoredPosition;
                rect.anchoredPosition = new Vector2(position.x + move.x * (t - done), position.y + move.y * (t - done));
            }
            done = t;
        }
        if (!string.IsNullOrEmpty(onEnd))
        {
            SendMessage(onEnd, SendMessageOptions.DontRequireReceiver);
        }
    }
}
