/*
 * A pooled hamster worker is driven through one shift on a wheel. Initialize resets its state and
 * links it to a ProductItem through product.staff. It then slides the hamster from the line's
 * entry to above the wheel, drops it onto the wheel and starts it running. A once-per-second
 * coroutine drains endurance while onPosition is set; at zero the hamster frees the wheel, falls
 * to the ground and sets runAway, which makes Update walk it right until it is despawned.
 * Animations go to either a Spine SkeletonGraphic or an Animator, chosen by isSpriteHamster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Pool;
using Spine.Unity;
using Spine;

public class HamsterGenerator : MonoBehaviour {
    public int enduranceMax = 25;
    public int currentEndurance;
    public float speed = 300;
    public bool onPosition;
    public bool runAway;
    public float selfScale = 0.8f;
    private RectTransform rect;
    public float ground = -170;
    /// <summary>
    /// One cached one-second wait, reused by every loop of EnduranceExpend instead of allocating a
    /// new one each tick.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(1);
    public bool isSpriteHamster;
    public Animator ani;
    public SpriteRenderer sprite;
    /// <summary>
    /// Added to the wheel's anchored position in MoveToWheel to get the spot where the hamster
    /// stands on the wheel.
    /// </summary>
    public Vector2 offset_y;
    public ProductItem product;
    public float perProdutLineDistance = 610;
    public SkeletonGraphic sp;
    public RuntimeAnimatorController[] ani_ctrl;
    private RectTransform rect_product;
    Claw mine;
    public HamsterEmoji emoji;
    public bool showPos_y;
    public bool optimize;
    public float optimizePos_y;
    Tweener tw_move_horizontal;
    /// <summary>
    /// Must run after each pool spawn, because it resets every flag and counter that a previous
    /// shift left behind.
    /// </summary>
    public void Initialize(ProductItem _product, RectTransform entry , Claw _mine) {
        // The RectTransform is fetched on the first call, and later spawns of the same pooled
        // instance reuse it.
        if (!rect) {
            rect = GetComponent<RectTransform>();
        }
        mine = _mine;
        PlayAnimation("Hang",true);
        emoji.Hide();
        rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x,rect.anchoredPosition3D.y,-1);
        rect_product = _product.GetComponent<RectTransform>();
        // The two-way link is what ProductLine.CheckProductLine checks before spawning, and
        // EnduranceOut clears it again.
        _product.staff = this;
        currentEndurance = enduranceMax;
        product = _product;
        onPosition = false;
        runAway = false;
        rect.localScale = new Vector3(selfScale,selfScale,1);
        // The hamster starts 40 units above the entry point, then moves horizontally at that
        // height.
        Vector2 offset = entry.anchoredPosition;
        offset.y += 40;
        rect.anchoredPosition = offset;
        Vector2 destination = new Vector2(rect_product.anchoredPosition.x,rect.anchoredPosition.y);
        // This distance is only positive when the entry is to the right of the wheel. For example,
        // entry x 400 and wheel x 96 give 304 / 152 = 2 seconds before timeScale is applied.
        float distance = rect.anchoredPosition.x-destination.x;
        float time = distance/152f;
        if (ani) {
            int index = product.line.thisProductLineIndex;
            if (index >= ani_ctrl.Length) {
                ani.runtimeAnimatorController = ani_ctrl[index-ani_ctrl.Length];
            } else {
                ani.runtimeAnimatorController = ani_ctrl[product.line.thisProductLineIndex];
            }
        }
        tw_move_horizontal = DOTween.To(()=> rect.anchoredPosition,(Vector2 pos)=>rect.anchoredPosition=pos,destination,time);
        // The line's entry speed scales the tween, so a value of 2 halves the walk time.
        tw_move_horizontal.timeScale = product.line.EntryScale;
        tw_move_horizontal.SetEase(Ease.Linear);
        // On arrival it plays the fall animation, starts the vertical drop and tells the claw it
        // can let go.
        tw_move_horizontal.OnComplete(()=>{
            PlayAnimation("Fall");
            MoveToWheel();
            mine.IDontNeedYouAnymore();
        });
        StartCoroutine(EnduranceExpend());
        // lastScale persists on pooled instances, so this call does nothing when the previous
        // shift already ended at scale 1.
        SetAnimationScale(1);
    }

    void MoveToWheel() {
        // The drop runs at 500 units per second. A 250-unit drop takes 0.5 seconds.
        Vector2 destination = new Vector2(rect.anchoredPosition.x, rect_product.anchoredPosition.y)+offset_y;
        float distance = Mathf.Abs(rect.anchoredPosition.y-destination.y);
        float time = distance / 500;
        Tweener tweener =DOTween.To(()=> rect.anchoredPosition,(Vector2 pos)=>rect.anchoredPosition=pos,destination,time);
        tweener.SetEase(Ease.Linear);
        tweener.OnStart(()=>{
            // Invoke looks up Drop by name, so renaming that method silently stops the drop
            // animation.
            Invoke("Drop",0.06f);
        });
        tweener.OnComplete(()=>{
            // The hamster only counts as on position after it has landed. That starts endurance
            // drain in EnduranceExpend and marks the wheel as workable.
            onPosition = true;
            product.workable = true;
            Run();
            Singleton.GetInstance<Guide>().StartGuide();
        });
    }

    void Run() {
        TrackEntry te = PlayAnimation("Run",true);
        // Before the first guide step the run animation is frozen and resumes when the guide hides
        // with a step below 1. Each call adds another handler; Guide drops them when destroyed.
        if (Guide.Step < 1) {
            if (sp) {
                sp.timeScale = 0;
                Guide.OnHide += delegate(int step) {
                    if (step < 1) {
                        sp.timeScale = 1;
                    }
                };
            } else if (ani) {
                ani.SetFloat("Speed",0);
                Guide.OnHide += delegate(int step) {
                    if (step < 1) {
                        ani.SetFloat("Speed",1);
                    }
                };
            }
        }
    }

    /// <summary>
    /// Returns the Spine track entry, or null for Animator hamsters or when no SkeletonGraphic or
    /// animation state exists.
    /// </summary>
    TrackEntry PlayAnimation(string aniName,bool loop=false) {
        if (isSpriteHamster) {
            ani.Play(aniName);
            return null;
        }
        return sp?.AnimationState?.SetAnimation(0,aniName,loop);
    }

    /// <summary>
    /// Endurance only drains while the hamster is on position and the guide is past step 0. With
    /// enduranceMax 25, the count reaches 0 on the 25th draining tick and EnduranceOut runs on the
    /// 26th. The coroutine then ends.
    /// </summary>
    IEnumerator EnduranceExpend() {
        while (true) {
            yield return wait;
            if (onPosition) {
                if (currentEndurance <= 0) {
                    EnduranceOut();
                    yield break;
                }
                if (Guide.Step >= 1) {
                    currentEndurance --;
                }
            }
        }
    }

    /// <summary>
    /// Clears the wheel before the fall, so the line's queue can assign a replacement while this
    /// hamster walks away.
    /// </summary>
    void EnduranceOut () {
        product.workable = false;
        // With ground at -170 and the hamster at y 250, the fall is 420 units and lasts 0.6
        // seconds.
        float distance = Mathf.Abs(ground)+rect.anchoredPosition.y;
        float time = distance / 700;
        product.staff = null;
        // Puts this wheel's id back into the line's empty-spot list, where CheckProductLine picks
        // it up.
        product.SetWorkSpotEmpty();
        Vector2 destination = new Vector2(rect.anchoredPosition.x,ground);
        Tweener tweener =DOTween.To(()=> rect.anchoredPosition,(Vector2 pos)=>rect.anchoredPosition=pos,destination,time);
        tweener.SetEase(Ease.Linear);
        tweener.OnStart(()=>{
            rect.localScale = new Vector3(selfScale,selfScale,1);
            PlayAnimation("Fall2");
        });
        tweener.OnComplete(()=>{
            PlayAnimation("Whereabouts");
            // Setting runAway hands movement over to Update for the walk off screen.
            runAway = true;
            emoji.Show();
        });
    }

    void Whereabouts() {
        PlayAnimation("Whereabouts");
    }

    void Kneeling() {
        PlayAnimation("Kneeling");
    }

    void Drop() {
        PlayAnimation("Drop");
    }

    void Update() {
        if (showPos_y) {
            Vector3 pos = rect.position;
            print(pos.y.ToString());
        }
        // Renderers are turned off outside a world-y band. With distance 610 and optimizePos_y 0,
        // they stay on only between -1220 and 610. The Animator branch also toggles sprite, so
        // sprite must be set whenever ani is.
        if (optimize) {
            float range = perProdutLineDistance+optimizePos_y;
            if (rect.position.y>range || rect.position.y<optimizePos_y-perProdutLineDistance*2) {
                if (sp) {
                    sp.enabled = false;
                }
                if (ani) {
                    ani.enabled = false;
                    sprite.enabled = false;
                }
            } else {
               if (sp) {
                    sp.enabled = true;
                }
                if (ani) {
                    ani.enabled = true;
                    sprite.enabled = true;
                } 
            }
            
        }
        if (runAway) {
            // The hamster walks right at speed units per second and returns to the pool past x
            // 600. At 300 units per second, starting from x 0 takes 2 seconds.
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x+Time.deltaTime*speed,rect.anchoredPosition.y);
            if (rect.anchoredPosition.x > 600) {
                LeanPool.Despawn (gameObject);
            }
        }
    }
    float lastScale;
    /// <summary>
    /// Calls with the same value as the last one are skipped. Because lastScale starts at 0, a
    /// first call with 0 changes nothing.
    /// </summary>
    public void SetAnimationScale(float scale) {
        if (lastScale == scale) {
            return;
        }
        if (sp && sp.timeScale != scale) {
            sp.timeScale = scale;
        }
        if (ani) {
            ani.SetFloat("Speed",scale);
        }
        lastScale = scale;
    }
}
