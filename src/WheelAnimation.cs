/*
 * Spins a product line's wheel while the line is on and workable, and fires the product's
 * onFinishOnce each time a full turn wraps past 360 degrees. A click doubles the speed, flashes
 * the wheel and lets an unlocked product work; after the boost duration the speed scale decays
 * back. The wheel image can optionally be hidden when it scrolls outside a vertical band. A placed
 * staff member's animation is kept in step with the boost.
 */
using Coffee.UIExtensions;
using KLFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Subscribe(new UniEventType[] { UniEventType.OnFlowGuide })]
public class WheelAnimation : KLBehavior, IPointerClickHandler
{
    float wheelSpeedupScale = 1;
    public float duration = 3;
    private bool round;
    private int count;
    private float lastDur;
    RawImage img_wheel;
    public float perProdutLineDistance = 610.0f;

    private bool showing = true;
    ProductItem product;
    public ProductItem _product
    {
        get
        {
            return product;
        }
    }
    public float WheelSpeed
    {
        get
        {
            return GameAlgorithm.WheelSpeed(product.line.level, wheelSpeedupScale);
        }
    }
    UIEffect effect;
    void Start()
    {
        product = GetComponentInParent<ProductItem>();
        effect = GetComponent<UIEffect>();
        img_wheel = GetComponent<RawImage>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Observer.Send(this, UniEventType.OnProductLineClicked, this);
    }

    //点击加速
    float speedUPTime;
    public void OnClickSpeedup()
    {
        if (Guide.Step == 0)
        {
            Singleton.GetInstance<Guide>().Hide();
        }
        wheelSpeedupScale = 2;
        AnimationSpeedController();
        speedUPTime = Time.time;
        effect.colorFactor = 0.2f;
        // Invoked by name, so the string must match the method's name.
        Invoke("ResetColor", 0.1f);
        if (product.State == WheelState.unlock)
        {
            product.workable = true;
        }
    }

    void ResetColor()
    {
        effect.colorFactor = 0f;
    }
    public bool optimize;
    public float optimizePos_y;
    private float range;

    private float haveBeen;
    void Update()
    {
        if (optimize)
        {
            // Defines the visible band. With a distance of 610 and an optimizePos_y of 0, the
            // wheel shows for y from -1220 up to 610 and hides outside it.
            range = perProdutLineDistance + optimizePos_y;
            if (img_wheel)
            {
                if (img_wheel.rectTransform.position.y > range || img_wheel.rectTransform.position.y < optimizePos_y - perProdutLineDistance * 2)
                {
                    // The showing flag avoids setting enabled on every frame, and the image comes
                    // back only for an unlocked product.
                    if (showing)
                    {
                        img_wheel.enabled = false;
                        showing = false;
                    }
                }
                else if (product.State == WheelState.unlock && !showing)
                {
                    img_wheel.enabled = true;
                    showing = true;
                }
            }
        }


        if (product.line.line_on && product.workable)
        {
            GenerationRotate();
        }
        if (wheelSpeedupScale > 1)
        {
            haveBeen = Time.time - speedUPTime;
            if (haveBeen > GameAlgorithm.GetWheelClickSpeedupDuration())
            {
                // The scale falls by one per attenuation period, so returning from 2 to 1 takes
                // about that many seconds. It may end slightly below 1.
                wheelSpeedupScale -= Time.deltaTime / GameAlgorithm.GetWheelClickSpeedupAttenuation();
                if (showing)
                {
                    AnimationSpeedController();
                }
            }
        }
        else
        {
            // Without staff, the line stops working once the boost is spent, so rotation halts
            // until the next click.
            if (!product.staff)
            {
                product.workable = false;
            }
        }
    }


    float fps = 0;
    private void AnimationSpeedController()
    {
        //若有廠長，廠長動畫速度要跟著改變
        if (product.staff && product.staff.onPosition)
        {
            product.staff.SetAnimationScale(wheelSpeedupScale);
        }
    }

    void GenerationRotate()
    {
        if (Guide.Step < 1)
        {
            return;
        }
        // Degrees per frame equal 360 times deltaTime divided by WheelSpeed, so WheelSpeed is
        // seconds per turn. For example, 2 seconds at 0.02-second frames gives 3.6 degrees a
        // frame.
        fps = WheelSpeed / Time.deltaTime;
        transform.Rotate(Vector3.forward, 360 / fps);
        // Passing 320 degrees arms the flag. The first later frame at 320 or below means the angle
        // has wrapped, which counts as one turn.
        if (transform.rotation.eulerAngles.z > 320)
        {
            round = true;
        }
        else if (round)
        {
            round = false;
            product.onFinishOnce.Invoke();
            count++;
        }
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            case UniEventType.OnFlowGuide:
                break;
        }
    }
}
