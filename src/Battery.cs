/*
 * Carries one product line's charge: each wheel turn adds an amount, and when the charge reaches
 * capacity the battery tells its line and starts moving. While moving it slides conveyorLength
 * units along exitDirection, then gives its whole charge to Storage, asks the line for a new
 * battery and returns itself to the pool. A conveyor speed-up event multiplies the speed by a
 * boost that eases back to 1 after a set duration. Initialize must run on every spawn, because a
 * pooled object keeps the state of its last use.
 */
using KLFrame;
using Lean.Pool;
using UnityEngine;

/// <summary>
/// Pooled battery of a product line. It charges with every wheel turn; when full it leaves the
/// line, rides the conveyor to the storage, is sold there and the line gets a new battery.
/// </summary>
[Subscribe(UniEventType.ConveyorSpeedup)]
public class Battery : KLBehavior
{
    public BatteryProgressNew progress;
    public float conveyorLength = 600;
    public float baseSpeed = 300;
    public Vector2 exitDirection = new Vector2(-1, 0);

    private BigInteger capacity;
    private BigInteger charge;
    private ProductLine line;
    private bool moving;
    private float travelled;
    private float boost = 1;
    private float boostTime;

    public void Initialize(BigInteger capacity, ProductLine line, Vector2 position)
    {
        this.capacity = capacity;
        this.line = line;
        GetComponent<RectTransform>().anchoredPosition = position;
        charge = 0;
        progress.Value = 0;
        moving = false;
        travelled = 0;
        gameObject.tag = "Battery";
    }

    public void Increment(BigInteger amount)
    {
        if (moving)
        {
            return;
        }
        charge = charge + amount;
        // The charge-to-capacity ratio drives the bar: a charge of 30 out of 120 shows 0.25, and a
        // capacity of zero or less shows full.
        progress.Value = capacity > 0 ? (float)((double)charge / (double)capacity) : 1;
        if (charge >= capacity)
        {
            // Once full, the battery ignores further Increment calls, so no charge is added after
            // BatteryOut.
            moving = true;
            line.BatteryOut();
        }
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        if (arg.eventType == UniEventType.ConveyorSpeedup)
        {
            boost = GameAlgorithm.GetConveyorSpeedSlideScale();
            boostTime = Time.time;
        }
    }

    void Update()
    {
        if (boost > 1 && Time.time - boostTime > GameAlgorithm.GetConveyorSpeedSlideDuration())
        {
            // After the duration, the boost falls by deltaTime divided by the attenuation each
            // frame, never below 1: a boost of 2 with an attenuation of 0.5 returns to 1 in half a
            // second.
            boost = Mathf.Max(1, boost - Time.deltaTime / GameAlgorithm.GetConveyorSpeedSlideAttenuation());
        }
        if (!moving)
        {
            return;
        }
        // The belt stands still until the tutorial's conveyor step is done.
        if (Guide.Step < 2)
        {
            return;
        }
        float speed = baseSpeed * GameAlgorithm.GetLeftConveyorAndBatterySpeedScaleWithStorageLevel(GameController.GetStorageLevel()) * boost;
        // The step is capped at the remaining distance, so the battery stops exactly at the end:
        // with 590 of 600 travelled, a step of 15 becomes 10.
        float step = Mathf.Min(speed * Time.deltaTime, conveyorLength - travelled);
        travelled += step;
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 direction = exitDirection.normalized;
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + direction.x * step, rect.anchoredPosition.y + direction.y * step);
        if (travelled >= conveyorLength)
        {
            moving = false;
            Storage storage = Singleton.GetInstance<Storage>();
            if (storage)
            {
                storage.Receive(charge);
            }
            line.BatteryOn();
            LeanPool.Despawn(gameObject);
        }
    }
}
