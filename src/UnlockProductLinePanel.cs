/*
 * Popup that unlocks a production line for the first time. Initialize stores the line, a callback
 * and the unlock cost, shows the cost and wheel sprite, and enables the button only if the player
 * can pay and the previous line is open. UnlockProduct opens the line, broadcasts the unlock,
 * deducts the cost, closes the panel and runs the callback one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KLFrame;
using System.Numerics;
using System;

[DisallowMultipleComponent]
public class UnlockProductLinePanel : NormalPanel, IObserver
{
    public Text txt_cost;
    public PanelClose closer;
    public Button btn;
    public Image wheel;
    public NewHamsterShowing newHamsterShowing;
    public Sprite[] wheels;
    private ProductLine line;
    private BigInteger unlockCost;
    private Action onUnlocked;
    void Start()
    {
        // Subscribed at Start; the handler ignores money events while the panel is inactive.
        Observer.AddListener(this, UniEventType.OnUpdateMoney);
        
    }

    public void Initialize(ProductLine _line,Action _onUnlocked,Sprite spr_wheel)
    {
        Show();
        // line and onUnlocked are overwritten on every Initialize, so only the latest caller's
        // callback runs.
        line = _line;
        onUnlocked = _onUnlocked;
        //首次解锁的花费
        unlockCost = GameAlgorithm.ProductLineUnlockCost(line.thisProductLineIndex);
        //显示金币消耗
        UpdateUI();
        wheel.sprite = spr_wheel;
        CheckState();
    }

    private void UpdateUI()
    {
        txt_cost.text = $"{unlockCost.ToUnitDecimal(1)}";
    }
    /// <summary>
    /// 点击绑定解锁相应的productline
    /// </summary>
    public void UnlockProduct()
    {
        if (GameController.GetMoney() >= unlockCost)
        {
            // OpenLine runs, and sends OnProductLineUnlock, before the money deduction is sent.
            OpenLine(line);
            Observer.Send(this, UniEventType.OnUpdateMoney, -unlockCost);
            // The callback runs one frame later, after this frame's events have been sent.
            StartCoroutine(DelayInvoke());
            closer.Close();
        }
    }

    /// <summary>
    /// 首次解锁productline操作
    /// </summary>
    /// <param name="currentLine"></param>
    public void OpenLine(ProductLine currentLine)
    {
        // Opens the line, then shows the new-hamster display with the wheel sprite, then
        // broadcasts the line's index.
        currentLine.OpenThisProductLine(true);
        //显示出轮盘动画
        newHamsterShowing.Initialize(currentLine.thisProductLineIndex, wheel.sprite, currentLine.GetHamsterSp(),currentLine.GetAnimatorController());
        Observer.Send(this, UniEventType.OnProductLineUnlock, currentLine.thisProductLineIndex);

    }

    
    IEnumerator DelayInvoke()
    {
        yield return 0;
        onUnlocked.Invoke();
    }

    private bool CheckCost()
    {
        if (GameController.GetMoney() >= unlockCost)            
        {
            return true;
        }
        return false;
    }
    public void UniEventHandler(UniEventArgs arg)
    {
        switch (arg.eventType)
        {
            case UniEventType.OnUpdateMoney:

                if (gameObject.activeSelf)
                {
                    int index = line.thisProductLineIndex - 1;
                    if (index >= 0)
                    {
                        if (GameController.GetUnlockLineWatchCount(index) > 0)
                        {
                            StartCoroutine(DelayUpdate());
                        }
                    }
                    else
                    {
                        Debug.Log(index);
                    }
                    
                }

                break;
            default:
                break;
        }
    }

    IEnumerator DelayUpdate()
    {
        yield return 0;
        CheckState();
    }

    private void CheckState()
    {
        if (CheckCost())
        {
            UIUtility.SetButtonInteraction(true, btn, new Text[] { txt_cost });
        }
        else
        {
            UIUtility.SetButtonInteraction(false, btn, new Text[] { txt_cost });
        }

        // Overrides the money check: the button stays disabled until the previous line has a level
        // above 0.
        if (GameController.GetProductLineLevel(line.thisProductLineIndex - 1) == 0)
        {
            UIUtility.SetButtonInteraction(false, btn, new Text[] { txt_cost });
        }
    }
}
