/*
 * A wheel slot on a production line, whose state drives its lock icon, cost label and
 * unlock-condition guide. ProductLine switches it between states through LockWheel, ReadyToUnlock
 * and UnlockWheel. The assigned hamster sets staff and workable and calls SetWorkSpotEmpty when it
 * leaves. UpdateElectric, stored in onFinishOnce, adds the line's profit to the battery and spawns
 * a floating money label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public enum WheelState{
	wait,
    unlock,
    locked,
    readyTOUnlock
}
public class ProductItem : MonoBehaviour {
	public System.Action onFinishOnce;
	public ProductLine line;
    public int id;
	/// <summary>
	/// The field defaults to wait, the first enum member, until one of the state methods runs.
	/// </summary>
	WheelState state;
	public WheelState State {
		get {
			return state;
		}
	}
	public Image img_wheel;
	public RawImage @lock;

    public Texture canUnlockIcon;
    public Texture lockIcon;
    public Image readyToUnlock;
    public ConditionGuide c_unlockWheel;
    public HamsterGenerator staff;
    public bool workable;
	public Text cost;
	public Color normalColor;
	public Color readToUnlockColor;
	void Awake(){
		line = GetComponentInParent<ProductLine>();
		img_wheel = GetComponent<Image> ();
	}
    RectTransform rect;
    public bool optimize;
    public float optimizePos_y;
    public float perProdutLineDistance = 610;
    IEnumerator Start(){
        rect = GetComponent<RectTransform>();
		onFinishOnce = UpdateElectric;
		cost.text = GameAlgorithm.WheelUnlockCost (id,line.thisProductLineIndex).ToUnitDecimal();
		// Waiting one frame lets the line's own Start run first, so line_on reflects whether the
		// line was opened.
		yield return 0;
		if (line.line_on) {
			LockWheel ();
			line.CheckCanUnlock();
		}
	}

	public void LockWheel() {
		// An unlocked wheel is never relocked. The cost label shows only on the next wheel to buy,
		// whose id equals unlockCount.
		if (State != WheelState.unlock) {
            readyToUnlock.enabled = false;
			@lock.enabled = true;
			@lock.gameObject.SetActive(true);
            @lock.texture = lockIcon;
		    @lock.color = normalColor;
			state = WheelState.locked;
		    if (line.unlockCount == id) {
				cost.gameObject.SetActive(true);
                cost.color = normalColor;
			} else {
				cost.gameObject.SetActive(false);
			}
            if (c_unlockWheel && !GameController.GetConditionUnlockWheel()) {
                c_unlockWheel.gameObject.SetActive(false);
            }
		}
	}

	public void UnlockWheel() {
		img_wheel.enabled = true;
		@lock.gameObject.SetActive(false);
        readyToUnlock.enabled = false;
        // The line re-check runs before the state becomes unlock, and ProductLine's unlockCount
        // has not yet been advanced.
        line.CheckCanUnlock();
		state = WheelState.unlock;
        // The first unlock that finds the condition incomplete destroys the guide and records the
        // condition as done.
        if (c_unlockWheel && !GameController.GetConditionUnlockWheel()) {
            Destroy(c_unlockWheel.gameObject);
            GameController.ConditionUnlockWheelComplete();
        }
	}

	public void ReadyToUnlock() {
		// A wheel still waiting or locked becomes ready when it can be bought. A ready or unlocked one is left as it is.
		if (State == WheelState.wait || State == WheelState.locked) {
            readyToUnlock.enabled = true;
			@lock.color = readToUnlockColor;
            @lock.texture = canUnlockIcon;
			cost.gameObject.SetActive(true);
		    cost.color = readToUnlockColor;

            state = WheelState.readyTOUnlock;
            if (c_unlockWheel && !GameController.GetConditionUnlockWheel()) {
                c_unlockWheel.gameObject.SetActive(true);
            }
		}
	}
    public void SetWorkSpotEmpty() {
        line.workSpotEmpty.Add(id);
    }
    void UpdateElectric() {
        BigInteger inc = line.profit;
        line.currentBattery.GetComponent<Battery>().Increment(inc);
        // When the wheel is outside the visible band the battery still charges, and only the money
        // label is skipped.
        if (optimize) {
            float range = perProdutLineDistance+optimizePos_y;
            if (rect.position.y>range || rect.position.y<optimizePos_y-perProdutLineDistance*2) {
                return;
            }
            ShowMoney(line.showMoneyText);
            return;
        }
        ShowMoney(line.showMoneyText);
    }
    void ShowMoney(string text) {
        GameObject o = Lean.Pool.LeanPool.Spawn(line.text_money);
        o.transform.SetParent(line.transform);
        o.transform.position = transform.position;
        // The scale is reset because pooled labels come back with whatever scale they last had.
        o.transform.localScale = new Vector3(1,1,1);
        o.GetComponent<MoneyTextAnimation>().StartAnimation(text);
    }
}
