/*
 * A floating money label: it sets its text, rises by a random amount over half a second while
 * fading out, and returns itself to the pool when the fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoneyTextAnimation : MonoBehaviour {
    private Vector3 initScale = new Vector3(1,1,1);
    public Color normalColor;
    public Text text;
    Tweener tw_move;
    Tweener tw_alpha;
    public float height = 180;
    float x;
    float y;
    float random_height;
    public void StartAnimation(string money) {
        text.color = normalColor;
        text.rectTransform.localScale = initScale;
        text.text = money;
        x = text.rectTransform.anchoredPosition.x;
        y = text.rectTransform.anchoredPosition.y;
        // The rise is a random float between height-100 and height-40. With height 180, that is 80
        // to 140 units.
        random_height = Random.Range(height-100,height-40);
        tw_move = DOTween.To(()=>text.rectTransform.anchoredPosition,(Vector2 v)=>text.rectTransform.anchoredPosition=v,new Vector2(x,y+random_height),0.5f);
        tw_move.SetEase(Ease.Linear);
        tw_alpha = DOTween.ToAlpha(()=>text.color,(Color c)=>text.color = c,0,0.5f);
        tw_alpha.SetEase(Ease.OutExpo);
        tw_alpha.OnComplete(()=>Lean.Pool.LeanPool.Despawn(gameObject));
        // Both tweens restart from the beginning at the same time, so the rise and the fade
        // overlap.
        tw_move.Restart(true,-1);
        tw_alpha.Restart(true,-1);
        sequence = DOTween.Sequence();
        sequence.Append(tw_move);
        sequence.Append(tw_alpha);
    }
    DG.Tweening.Sequence sequence;
    void OnEnable () {
    }
    
}
