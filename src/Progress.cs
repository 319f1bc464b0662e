/*
 * Horizontal progress bar: Value is clamped to 0..1, and every frame the fill is sized to that
 * fraction of this object's width at full height.
 */
using UnityEngine;

public class Progress : MonoBehaviour
{
    public RectTransform rect_fill;
    [Range(0, 1)]
    private float value;
    private RectTransform rect_self;
    public float Value
    {
        get
        {
            return value;
        }

        set
        {
            this.value = Mathf.Clamp(value, 0, 1);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rect_self = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        rect_fill.sizeDelta = new Vector2(rect_self.rect.width * Value, rect_self.rect.height) ;
        // Offset by half the fill width: with a 200-wide bar and Value 0.25, the fill is 50 wide
        // at x 25.
        rect_fill.anchoredPosition = new Vector2(rect_fill.sizeDelta.x*0.5f, 0);
    }

 
}
