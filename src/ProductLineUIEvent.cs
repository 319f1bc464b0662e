/*
 * Drives one production line's on-screen button. It works out whether the line is locked,
 * unlockable, upgradable or maxed, greys the button to match, shows or hides a tutorial guide, and
 * on click opens either the unlock panel or the upgrade panel. State is recomputed at start, after
 * the relevant observer events, and through the unlock panel's callback. Events are only listened
 * to while the parent sits inside a vertical window. CheckProductlineState is static and shared
 * with the upgrade panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using KLFrame;
using System.Numerics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 游戏UI事件监听器
/// </summary>
public class ProductLineUIEvent : KLBehavior,IPointerClickHandler
{
    public ProductLine line;
    public ProductLineUpgrade upgrade;
    public UnlockProductLinePanel unlockPanel;
    public Button selfButton;
    public Text selfText;
    public ConditionGuide c_productup;
    public float shakeTime = 0.1f;
    public float shakeStrength = 0.1f;
    private Tweener tw;
    public RectTransform rect_op;

    private ProductLineState state = ProductLineState.LOCK;
    private int max;
    private bool optimize = true;
    private bool listening;
    public float optimizePos_y = -208;
    public float perProdutLineDistance = 620;
    private float range;
    private void Start()
    {
        // Infinite shake loop (SetLoops(-1)), created paused.
        tw =  transform.DOShakeScale( shakeTime, shakeStrength,10,90,true).SetLoops(-1);
        tw.Pause();

        // Cached once; clicks are ignored when the line's level equals it.
        max = GameAlgorithm.GetProductLineLevelMax();
        CheckSelfState();

        this.rect_op = transform.parent.gameObject.GetComponent<RectTransform>();        

    }

    private void Update()
    {
        if (optimize)
        {
            range = perProdutLineDistance + optimizePos_y;
            // Listening is kept only while the parent's world y lies between optimizePos_y - 2 *
            // perProdutLineDistance and perProdutLineDistance + optimizePos_y. With the defaults
            // that range is -1448 to 412.
            if (rect_op.position.y > range||rect_op.position.y<optimizePos_y- perProdutLineDistance*2)
            {
                // The listening flag makes add and remove happen once per crossing instead of
                // every frame.
                if (listening)
                {
                    listening = false;
                    Observer.RemoveListener(this);
                }
            }
            else
            {
                if (!listening)
                {
                    listening = true;
                    Observer.AddListener(this, new UniEventType[]
                    {
                        UniEventType.OnUpdateMoney,
                        UniEventType.OnProductLineUpgrade,
                        UniEventType.OnLevelup,
                        UniEventType.OnProductLineUnlock,
                    });
                }

            }
        }    
    }
    

    /// <summary>
    /// productline按钮的监听绑定
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Maxed or locked lines do nothing on click.
        if (line.level==max||state==ProductLineState.LOCK)
        {
            return;
        }

        // A level-0 line that passed the player-level check opens the unlock panel. That panel
        // calls CheckSelfState back after unlocking and shows the sprite of the child named
        // wheel_0. Every other case opens the upgrade panel with a snapshot of the line's name,
        // level and index.
        if (line.level==0&&state==ProductLineState.UNLOCK)
        {
            unlockPanel.Initialize(line,() => {

                CheckSelfState();
            }, line.transform.Find("wheel_0").GetComponent<Image>().sprite);
        }
        else
        {
            //升级

            upgrade.Initialize(new ProductLineIntro(line.GetCurrentProductLineName(),line.level,line.thisProductLineIndex));
        }
        
    }


    #region 事件处理
    /// <summary>
    /// 检查productline升级条件
    /// </summary>
    /// <param name="arg"></param>
    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            // Money and upgrade events defer the check by one frame (yield return 0), so it reads
            // money and levels as they stand on the next frame.
            case UniEventType.OnProductLineUpgrade:
                this.StartCoroutine(DelayCheckSelfState());
                break;
            case UniEventType.OnUpdateMoney:
                StartCoroutine(DelayCheckSelfState());
                break;
            case UniEventType.OnLevelup:
                CheckSelfState();
                break;
            case UniEventType.OnProductLineUnlock:
                // The unlock event carries the unlocked line's index as its content; only the
                // matching line rechecks.
                int index = (int)arg.content;
                if (index == line.thisProductLineIndex)
                {
                    CheckSelfState();
                }
                break;
        }
        
    }

    IEnumerator DelayCheckSelfState()
    {
        yield return 0;
        CheckSelfState();
    }

    public void CheckSelfState()
    {
        
        // Passes null for the tween, so the static method only sets button and text interaction
        // here.
        state = CheckProductlineState(line.level, line.thisProductLineIndex, selfButton, new Text[] { selfText },null);
        // Shows the enum name, such as UPGRADE, as the label.
        selfText.text = state.ToString();
        if (c_productup)
        {

            // While the button is usable, a guide is shown if its tutorial condition is not yet
            // met and the state matches. The unlock guide also needs the line's stored level to be
            // 0.
            if (selfButton.interactable)
            {
                if (c_productup.type == ConditionGuideType.ProductLineUp && !GameController.GetConditionProductLineUp() && state == ProductLineState.UPGRADE)
                {
                    c_productup.gameObject.SetActive(true);
                }

                if (c_productup.type == ConditionGuideType.UnlockProductLine && !GameController.GetConditionUnlockProductLine() && state == ProductLineState.UNLOCK && GameController.GetProductLineLevel(line.thisProductLineIndex) == 0)
                {
                    c_productup.gameObject.SetActive(true);
                }
                

            }
            else
            {
                // When the button is unusable the same matching guide is hidden, so the guide
                // follows affordability.
                if (c_productup.type == ConditionGuideType.ProductLineUp && !GameController.GetConditionProductLineUp() && state == ProductLineState.UPGRADE)
                {
                    c_productup.gameObject.SetActive(false);
                }

                if (c_productup.type == ConditionGuideType.UnlockProductLine && !GameController.GetConditionUnlockProductLine() && state == ProductLineState.UNLOCK) 
                {
                    c_productup.gameObject.SetActive(false);
                }

            }
        }
        
    }
    #endregion
    /// <summary>
    /// 抽象处理productline是否可解锁或升级的状态，并设置按钮和文字
    /// </summary>
    /// <returns></returns>
    public static ProductLineState CheckProductlineState(int lineLevel, int lineIndex, Button btn, Text[] txts ,Tweener tw)
    {
        ProductLineState state = ProductLineState.LOCK;
        //初次解锁
        if (lineLevel==0)
        {
            //检查解锁要求的玩家经验
            if (GameController.GetLevel()>=GameAlgorithm.GetProductLineUnlockLevel(lineIndex))
            {
                // Player level meets the unlock level, so the line is UNLOCK whatever the money;
                // money only decides whether the button is enabled.
                state = ProductLineState.UNLOCK;
                //检查玩家金币是否可以解锁此productline
                if (GameController.GetMoney() >= GameAlgorithm.ProductLineUnlockCost(lineIndex))
                {
                    //progressline可解锁                    
                    UIUtility.SetButtonInteraction(true, btn, txts);                    
                }
                else
                {
                    //progressline解锁条件不满足
                    UIUtility.SetButtonInteraction(false, btn, txts);
                }

                // Runs after the money check so it overrides it: a line cannot be unlocked until
                // the previous line (lineIndex - 1) has a level above 0.
                if (GameController.GetProductLineLevel(lineIndex-1)==0)
                {
                    UIUtility.SetButtonInteraction(false, btn, txts);
                }

                if (tw!=null)
                {
                    if (btn.interactable)
                    {
                        tw.Play();
                    }
                    else
                    {
                        tw.Pause();
                    }
                }

                // Returns early, so the tween block at the end only runs for levels above 0.
                return ProductLineState.UNLOCK;
            }
            else
            {
                state = ProductLineState.LOCK;
                UIUtility.SetButtonInteraction(false, btn, txts);
                return ProductLineState.LOCK;
            }

        }
        else
        {
            //已经解锁productline的处理
            if (lineLevel == GameAlgorithm.GetProductLineLevelMax())
            {
                //productline达到满级
                state = ProductLineState.MAX;
                UIUtility.SetButtonInteraction(false, btn, txts);
            }
            else
            {
                //处理productline的升级
                state = ProductLineState.UPGRADE;
                // Example: money 500 against a cost of 400 gives UPGRADE with an enabled button,
                // while money 300 gives UPGRADE with a disabled one.
                BigInteger cost = GameAlgorithm.ProductLineLevelupCost(lineLevel, lineIndex);
                if (GameController.GetMoney() >= cost)
                {
                    //productline升级条件满足
                    UIUtility.SetButtonInteraction(true, btn, txts);
                   
                }
                else
                {
                    //productline升级条件不满足
                    UIUtility.SetButtonInteraction(false, btn, txts);
                }
            }
        }
        if (tw != null)
        {
            if (btn.interactable)
            {
                tw.Play();
            }
            else
            {
                tw.Pause();
            }
        }
        return state;
    }
}



/// <summary>
/// LOCK means the player level is below the requirement, UNLOCK is level 0 with the requirement
/// met, UPGRADE is above 0 but below max, and MAX is the top level.
/// </summary>
public enum ProductLineState
{
    LOCK,
    UNLOCK,
    UPGRADE,
    MAX
}
