/*
 * One production line. Start either opens it or shows the level needed to unlock it. Initialize
 * locks every wheel, spawns a battery, maps wheels by id, unlocks the first unlockCount wheels and
 * queues them as empty work spots. Once a second, CheckProductLine fills a random empty spot with
 * a pooled hamster carried in by a claw. Unlock counts and levels are read from GameController on
 * every access, while costs and profits come from GameAlgorithm. The line listens to Observer
 * events only while it is near the screen, and line_on gates most of its handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Pool;
using KLFrame;

public class ProductLine : KLBehavior {
    public int thisProductLineIndex;
    public Vector2 batteryPawnPosition;
    public GameObject text_money;

    [HideInInspector]
    public GameObject currentBattery;
    public GameObject batteryPrefab;
    public RectTransform entryPos;
    public Text txt_intro;
    public Text txt_dps;
    public RawImage workFrame;
    public ExportTrigger trigger;
    public ClawGroup clawGroup;
    public GameObject hamsterGeneratorPrefab;
    /// <summary>
    /// Keys are ProductItem ids. Initialize fills this map with Add, so it must run only once per
    /// line, because a repeated id throws.
    /// </summary>
    Dictionary<int,ProductItem> dic_products = new Dictionary<int, ProductItem>();
    /// <summary>
    /// This is both the number of unlocked wheels and the id of the next wheel to buy. Wheels 0 to
    /// unlockCount-1 are unlocked.
    /// </summary>
    public int unlockCount {
        get {
            return GameController.GetProductLineWheelCount(thisProductLineIndex);
        }
    }

    public int level {
        get {
            return GameController.GetProductLineLevel(thisProductLineIndex);
        }
    }

    public BigInteger profit {
        get {
            return GameAlgorithm.LevelProfit(level,thisProductLineIndex);
        }
    }
    /// <summary>
    /// The cached profit text is refreshed on first unlock and on upgrade, so each wheel's money
    /// label reuses it.
    /// </summary>
    string ShowMoneyText = string.Empty;
    public string showMoneyText {
        get {
            return ShowMoneyText;
        }
    }
    public float EntryScale {
        get {
            return GameAlgorithm.EntrySpeed(level);
        }
    }
    /// <summary>
    /// Reports the accumulated wheel-click count as a design event, then resets it.
    /// </summary>
    public static void GAPointEventSignin() {
            SDKSupervisorDemo.NewDesignEvent("WhenStart_WheelClick_Num:"+GameController.SDKInteractionCount(GameController.GetWheelClickCount()));
            GameController.ResetWheelClickCount();
        }

    public GameObject ADUnlock;
    bool ADUnlocking;
    public List<int> workSpotEmpty = new List<int>();
    public bool line_on;
    internal Spine.Unity.SkeletonGraphic GetHamsterSp() {
        return hamsterGeneratorPrefab.GetComponent<Spine.Unity.SkeletonGraphic>();
    }
    /// <summary>
    /// Wraps the line index once past the prefab's controller array, as HamsterGenerator.Initialize
    /// does.
    /// </summary>
    public RuntimeAnimatorController GetAnimatorController () {
        RuntimeAnimatorController[] rac = hamsterGeneratorPrefab.GetComponent<HamsterGenerator>().ani_ctrl;
        int index = thisProductLineIndex;
        if (index >= rac.Length) {
            index -= rac.Length;
            return rac[index];
        }
        return rac[index];
    }
    void Start () {
        //节有解锁轮子
        if (unlockCount > 0) {
            OpenThisProductLine(false);
        } else {
            UpdateIntro();
            // The level shown is one more than the value GameAlgorithm returns.
            txt_intro.text = string.Format("Level {0} to unlock",GameAlgorithm.GetProductLineUnlockLevel(thisProductLineIndex)+1);
        }
        ShowMoneyText = profit.ToUnitDecimal();
        CheckADUnlockShowing();
        rect_op = GetComponent<RectTransform>();
    }
    float lastTriggerTime;
    /// <summary>
    /// The ad unlock is offered only for a locked line whose previous line has at least one wheel.
    /// The line's unlock level must also be fewer than 3 levels away. For example, unlock level 12
    /// at player level 10 gives 2, so it shows. ADUnlocking limits this to one instance.
    /// </summary>
    void CheckADUnlockShowing() {
        if (unlockCount > 0) {
            return;
        }
        //上一个轮子解锁后，这里开始显示
        if (GameController.GetProductLineWheelCount(thisProductLineIndex-1) < 1) {
            return;
        }
        if (!ADUnlocking && (GameAlgorithm.GetProductLineUnlockLevel(thisProductLineIndex) - GameController.GetLevel()) < 3) {
            ADUnlocking = true;
            GameObject o = Instantiate(ADUnlock);
            o.transform.SetParent(transform);
            o.GetComponent<ADUnlock>().Initialize(this,new Vector2(52,-60));
        }
    }
    //过了关，解锁新节的轮子节点
    public void OpenThisProductLine(bool firstTime) {
        if (firstTime) {
            GameController.ProductLineWheelUnlock(thisProductLineIndex);
            GameController.ProductLineLevelup(thisProductLineIndex);
            ShowMoneyText = profit.ToUnitDecimal();
            Observer.Send(this,UniEventType.OnProductLineUnlock,thisProductLineIndex);
        }
        OnUnlockProductLine();
        Initialize();
    }

    void OnUnlockProductLine () {
        workFrame.enabled = true;
        txt_dps.transform.parent.gameObject.SetActive(true);
    }

    public void Initialize() {
        // Every child wheel is locked first, then the loop below unlocks the owned ones.
        BroadcastMessage("LockWheel", SendMessageOptions.DontRequireReceiver);
        SpawnBattery();
        line_on = true;
        txt_dps.enabled = true;
        workFrame.enabled = true;
        ProductItem[] items = GetComponentsInChildren<ProductItem>();
        foreach (ProductItem item in items) {
            dic_products.Add(item.id,item);
        }
        // With unlockCount 3, wheels 0, 1 and 2 are unlocked and queued for hamsters.
        for (int i = 0; i < unlockCount; i ++) {
            dic_products[i].UnlockWheel();
            workSpotEmpty.Add(i);
        }
        UpdateIntro();

        StartCoroutine(CheckProductLine());
        CheckCanUnlock();
    }
    void UpdateIntro () {
        txt_intro.text = string.Format("stage{0} {1}",thisProductLineIndex+1,GetCurrentProductLineName());
        txt_dps.text = string.Format("{0}/s",GameAlgorithm.GetProductLineDPS(level,thisProductLineIndex,unlockCount).ToUnitDecimal());
    }

    public string GetCurrentProductLineName() {
        return GameAlgorithm.GetProductLineName(thisProductLineIndex);
    }
    WaitForSeconds wait = new WaitForSeconds(1);
    /// <summary>
    /// A random empty spot gets a hamster only if it has no staff, and the spot is removed from the
    /// list either way. Remove deletes the first entry holding that id.
    /// </summary>
    IEnumerator CheckProductLine() {
        while (true) {
            yield return wait;
            if (workSpotEmpty.Count > 0) {
                int index = UnityEngine.Random.Range(0,workSpotEmpty.Count);
                if (!dic_products[workSpotEmpty[index]].staff) {
                    SpawnHamster(dic_products[workSpotEmpty[index]]);
                }
                workSpotEmpty.Remove(dic_products[workSpotEmpty[index]].id);
            }
        }
    }
    /// <summary>
    /// Nothing happens before the line opens or once 10 wheels are owned. Otherwise the next wheel
    /// shows as ready or locked depending on current money.
    /// </summary>
    public void CheckCanUnlock () {
        if (unlockCount == 0) {
            return;
        }
        if (unlockCount < 10) {
            BigInteger unlockCost = GameAlgorithm.WheelUnlockCost(unlockCount,thisProductLineIndex);
            if (GameController.GetMoney() >= unlockCost) {
                dic_products[unlockCount].ReadyToUnlock();
            } else {
                dic_products[unlockCount].LockWheel();
            }
        }
    }
    /// <summary>
    /// Money is deducted by sending OnUpdateMoney with the negative cost. The wheel is queued and
    /// unlocked before GameController advances unlockCount.
    /// </summary>
    public void UnlockWheel () {
        BigInteger unlockCost = GameAlgorithm.WheelUnlockCost(unlockCount,thisProductLineIndex);
        if (GameController.GetMoney() >= unlockCost) {
            workSpotEmpty.Add(dic_products[unlockCount].id);
            dic_products[unlockCount].UnlockWheel();
            Observer.Send(this,UniEventType.OnUpdateMoney,-unlockCost);
            GameController.ProductLineWheelUnlock(thisProductLineIndex);
            UpdateIntro();
        }
    }
    /// <summary>
	/// Raises the on update product message.
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void UniEventHandler(UniEventArgs arg) {
		base.UniEventHandler(arg);
        // These re-checks run before the line_on gate, so closed lines still update their ad
        // unlock offer.
        if (arg.eventType == UniEventType.OnLevelup) {
            CheckADUnlockShowing();
        } else if (arg.eventType == UniEventType.OnProductLineUnlock) {
            CheckADUnlockShowing();
        }
		// With no battery (line_on false), clicks and money updates are ignored; upgrades still count.
		if (!line_on && arg.eventType != UniEventType.OnProductLineUpgrade) {
			return;
		}
		switch (arg.eventType) {
		case UniEventType.OnProductLineUpgrade:
			// The event content is the index of the upgraded line.
			int index = (int)arg.content;
			if (index == thisProductLineIndex) {
                GameController.ProductLineLevelup(thisProductLineIndex);
                UpdateIntro();
                ShowMoneyText = profit.ToUnitDecimal();
			}
			break;
		case UniEventType.OnProductLineClicked:
			WheelAnimation wheel = (WheelAnimation)arg.sender;
			// Only the line that owns the clicked wheel reacts, and it sends the speed-up message
			// to all of its wheels.
			if (thisProductLineIndex == wheel._product.line.thisProductLineIndex ) {
                foreach (KeyValuePair<int, ProductItem> item in dic_products) {
						item.Value.SendMessage("OnClickSpeedup", SendMessageOptions.DontRequireReceiver);
				}
                // Clicks are counted at most once per speed-up duration. With a 3 s duration,
                // clicks at times 10, 11 and 14 count twice.
                if (Time.time-lastTriggerTime > GameAlgorithm.GetWheelClickSpeedupDuration()) {
                    lastTriggerTime = Time.time;
                    GameController.WheelClickCount();
                }
                wheel._product.SendMessage("OnClickSpeedup", SendMessageOptions.DontRequireReceiver);
			}
			break;
        case UniEventType.OnUpdateMoney:
            // The unlock check waits one frame, so it reads money after this event's dispatch has
            // finished.
            StartCoroutine(DelayCheckCanUnlockWheel());
            break;
		}
	}

    IEnumerator DelayCheckCanUnlockWheel() {
        yield return 0;
        CheckCanUnlock();
    }

    //优化方案:当处于队列外屏幕时，关闭监听
    bool optimize = true;
    public float optimizePos_y = -208;
    public float perProdutLineDistance = 620;
    RectTransform rect_op;
    float range;
    bool listening;
    /// <summary>
    /// The line listens only while its world y is inside a band. With -208 and 620, that is -1448
    /// to 412. The listening flag ensures listeners are added or removed only on crossings.
    /// </summary>
    void Update () {
        if (optimize) {
            range = perProdutLineDistance+optimizePos_y;
            if (rect_op.position.y>range || rect_op.position.y<optimizePos_y-perProdutLineDistance*2) {
                if (listening) {
                    listening = false;
                    Observer.RemoveListener(this);
                }
            } else {
                if (!listening) {
                    listening = true;
                    Observer.AddListener(this,UniEventType.OnProductLineUpgrade,
                        UniEventType.OnProductLineClicked,
                        UniEventType.OnUpdateMoney,
                        UniEventType.OnLevelup,
                        UniEventType.OnProductLineUnlock);
                }
            }
        }
    }

    /// <summary>
    /// The hamster is parented to this line, and a claw from the group is spawned to carry it in.
    /// </summary>
    void SpawnHamster (ProductItem pro) {
        GameObject o = LeanPool.Spawn(hamsterGeneratorPrefab);
        o.transform.SetParent(transform);
        Claw claw = clawGroup.Spawn(o.transform);
        o.GetComponent<HamsterGenerator>().Initialize(pro,entryPos,claw);
    }

    /// <summary>
    /// Clearing the battery sets line_on false, which makes UniEventHandler ignore clicks and money
    /// updates until BatteryOn runs.
    /// </summary>
    public void BatteryOut() {
        currentBattery = null;
        line_on = false;
    }

    public void BatteryOn() {
        SpawnBattery();
        line_on = true;
    }

    /// <summary>
    /// Capacity depends on the line's current level and index, and the battery is placed at
    /// batteryPawnPosition.
    /// </summary>
    public void SpawnBattery() {
        currentBattery = LeanPool.Spawn(batteryPrefab);
        currentBattery.transform.SetParent(transform);
        currentBattery.GetComponent<Battery>().Initialize(GameAlgorithm.BatteryCapacity(level,thisProductLineIndex),this,batteryPawnPosition);
    }
}
