/*
 * Keeps the storage button and the storage panel's level-up button enabled only while the player
 * can afford the next storage level, and opens that panel on click. The check runs at start and
 * again one frame after each money update. Until its condition is met, the storage tutorial guide
 * is shown or hidden along with affordability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using KLFrame;
using System.Numerics;

/// <summary>
/// 玩家金币监听器，storage按钮状态更新
/// </summary>
[Subscribe(new UniEventType[] {
    UniEventType.OnUpdateMoney})]
public class StorageUpgradeUIEvent : KLBehavior, IPointerClickHandler
{
    public StorageUpgrade st_upgrade;
    public Button btn_grade;
    public Button btn_levelup;
    public Text txt;
    public Text txt_fixed;
    public Text txt_panelContent;
    public ConditionGuide c_upgrade;
    public float shakeTime = 0.1f;
    public float shakeStrength = 0.1f;

    private void Start()
    {
        CheckLevelupCost();
       
    }
    //跳出storage界面
    public void OnPointerClick(PointerEventData eventData)
    {
       
            st_upgrade.Initialize();
        
    }

    public override void UniEventHandler(UniEventArgs arg)
    {
        base.UniEventHandler(arg);
        switch (arg.eventType)
        {
            case UniEventType.OnUpdateMoney:
                {
                    // Deferred one frame, so the check reads money as it stands after the update.
                    this.StartCoroutine(DelayCheckLevelupCost());
                    break;
                }
            default:
                break;
        }
    }

    IEnumerator DelayCheckLevelupCost()
    {
        
        yield return 0;
        CheckLevelupCost();
    }

    // Both buttons are toggled together, so the panel's button stays in step even while the panel
    // is closed; returns whether the cost is affordable.
    private bool CheckLevelupCost()
    {
        //显示金币是否满足升级要求
        if (GameController.GetMoney() >= GameAlgorithm.GetStorageLevelCost(st_upgrade.storage.level))
        {
            UIUtility.SetButtonInteraction(true, btn_grade, new Text[] { txt,txt_fixed });
            UIUtility.SetButtonInteraction(true, btn_levelup, new Text[] { txt_panelContent });

            // The guide is only touched while the storage-up condition is unmet and a guide is
            // assigned.
            if (!GameController.GetConditionStorageUp() && c_upgrade)
            {

                c_upgrade.gameObject.SetActive(true);

            }
            return true;
        }
        else
        {
            UIUtility.SetButtonInteraction(false, btn_grade, new Text[] { txt, txt_fixed });
            UIUtility.SetButtonInteraction(false, btn_levelup, new Text[] { txt_panelContent });

            if (!GameController.GetConditionStorageUp() && c_upgrade)
            {

                c_upgrade.gameObject.SetActive(false);

            }
            return false;
        }
    }
}
