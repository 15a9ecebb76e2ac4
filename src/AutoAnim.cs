/*
 * While layer 0 is in the Player_idle state, rolls once per second for an idle flourish, firing
 * either the blink or the look trigger, or neither.
 */
using UnityEngine;

public class AutoAnim : StateMachineBehaviour
{

    string[] animTriggers = new string[] { "BlinkAnim", "LookAnim" };
    private float animTimer;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Player_idle"))
        {
            if (animTimer <= 0)
            {
                RandomAnim(animator);
                animTimer = 1;
            }
            else
            {
                animTimer -= Time.deltaTime;
            }
        }
    }

    private void RandomAnim(Animator animator)
    {
        int animIndex;

        // Next(5) yields 0 to 4, and only 0 (blink) and 1 (look) fire a trigger, so each roll
        // plays one with a two-in-five chance.
        animIndex = new System.Random().Next(5);

        animator.ResetTrigger(animTriggers[1]);
        animator.ResetTrigger(animTriggers[0]);

        if (animIndex <= 1)
        {
            animator.SetTrigger(animTriggers[animIndex]);
        }
    }
}
