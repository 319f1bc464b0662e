/*
 * Keeps a money label current by polling GameController every tenth of a second from a coroutine
 * started in Awake.
 */
using KLFrame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextMoney : KLBehavior
{
    Text text_money;
    /// <summary>
    /// Created once and reused for every wait in the loop.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(0.1f);

    void Awake()
    {
        base.Awake();
        text_money = GetComponent<Text>();
        this.StartCoroutine(UpdateMoney());
    }

    IEnumerator UpdateMoney()
    {
        while (true)
        {
            yield return wait;
            text_money.text = string.Format("$ {0}", GameController.GetMoney().ToUnitDecimal(1));
        }
    }
}
