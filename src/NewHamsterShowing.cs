/*
 * Shows the panel, then fills in the wheel image, a "stage N" label that counts lines from 1, the
 * animator controller and a looping "Run" animation on the hamster. Any part whose field is
 * unassigned is skipped.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reveal of the hamster of a newly unlocked line.
/// </summary>
public class NewHamsterShowing : NormalPanel
{
    public Image wheel;
    public Text txt;
    public SkeletonGraphic hamster;
    public Animator animator;

    public void Initialize(int lineIndex, Sprite wheel, SkeletonGraphic hamsterSp, RuntimeAnimatorController controller)
    {
        Show();
        if (this.wheel)
        {
            this.wheel.sprite = wheel;
        }
        if (txt)
        {
            txt.text = string.Format("stage{0}", lineIndex + 1);
        }
        if (animator)
        {
            animator.runtimeAnimatorController = controller;
        }
        if (hamster && hamsterSp)
        {
            hamster.AnimationState.SetAnimation(0, "Run", true);
        }
    }
}
