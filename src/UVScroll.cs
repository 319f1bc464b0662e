/*
 * Scrolls an Image's texture vertically to animate a conveyor, at a speed scaled by storage level
 * and, for a while, by a speed-up event.
 */
using KLFrame;
using UnityEngine;
using UnityEngine.UI;


[Subscribe(new UniEventType[] {
    UniEventType.ConveyorSpeedup})]
public class UVScroll : KLBehavior
{
    private Image img;
    private float scrollSpeed = 1.5f; // 设置UV滚动的速度
    private float speedScale = 1;

    private void Start()
    {
        img = GetComponent<Image>();
    }
    // The offset grows with Time.time, and -offset % 1 keeps it within (-1, 0]; for example, 15.3
    // becomes -0.3.
    void Update()
    {
        // 计算UV滚动偏移量
        float offset = Time.time * scrollSpeed*GameAlgorithm.GetMoveSpeedScaleWithStorageLevel(GameController.GetStorageLevel()) * speedScale;

        // 设置纹理偏移量
        img.materialForRendering.SetTextureOffset("_MainTex", new Vector2(0, -offset % 1f));
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            case UniEventType.ConveyorSpeedup:
                {
                    this.speedScale = GameAlgorithm.GetConveyorSpeedSlideScale();
                    // The ConveyorSpeedup boost lasts 5 seconds, then SpeedScaleReset restores 1.
                    Invoke("SpeedScaleReset",5f);
                    break;
                }
            default:
                break;
        }
    }

    private void SpeedScaleReset()
    {
        speedScale = 1;
    }
}
