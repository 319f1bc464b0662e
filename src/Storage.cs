using System.Collections.Generic;
using KLFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The storage building: batteries that arrive are delivered one after another and sold for
/// their charge plus the storage level's bonus (money and experience).
/// </summary>
[Singleton]
[Subscribe(UniEventType.DeliverySpeedup)]
public class Storage : KLBehavior
{
    public Text txt_level;
    public float deliveryTime = 1;

    private readonly Queue<BigInteger> deliveries = new Queue<BigInteger>();
    private float delivered;
    private float boost = 1;
    private float boostTime;

    public int level
    {
        get
        {
            return GameController.GetStorageLevel();
        }
    }

    public void Receive(BigInteger charge)
    {
        deliveries.Enqueue(charge);
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        if (arg.eventType == UniEventType.DeliverySpeedup)
        {
            boost = GameAlgorithm.GetConveyorSpeedSlideScale();
            boostTime = Time.time;
            // A delivery swipe ends the tutorial's delivery step.
            if (Guide.Step == 2)
            {
                Guide guide = Singleton.GetInstance<Guide>();
                if (guide)
                {
                    guide.Hide();
                }
            }
        }
    }

    void Update()
    {
        if (txt_level)
        {
            txt_level.text = string.Format("Lv.{0}", level + 1);
        }
        if (boost > 1 && Time.time - boostTime > GameAlgorithm.GetConveyorSpeedSlideDuration())
        {
            boost = Mathf.Max(1, boost - Time.deltaTime / GameAlgorithm.GetConveyorSpeedSlideAttenuation());
        }
        if (deliveries.Count == 0)
        {
            delivered = 0;
            return;
        }
        // delivered counts finished deliveries as a fraction, so a speed change applies at once.
        delivered += Time.deltaTime * GameAlgorithm.GetMoveSpeedScaleWithStorageLevel(level) * boost / deliveryTime;
        while (delivered >= 1 && deliveries.Count > 0)
        {
            delivered -= 1;
            Sell(deliveries.Dequeue());
        }
    }

    private void Sell(BigInteger charge)
    {
        BigInteger value = charge + GameAlgorithm.GetStorageLevelProfit(level);
        Observer.Send(this, UniEventType.OnUpdateMoney, value);
        Observer.Send(this, UniEventType.OnUpdateExperience, value);
    }
}
