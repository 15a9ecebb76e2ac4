/*
 * Drives the player's Animator through named bool parameters and exposes a few public flags that
 * other scripts can poll. Each action method clears competing bools, sets its own, and starts a
 * coroutine that clears it again after a fixed delay. Update and StartAnim form a loop in which,
 * every five seconds, Idle may pick a random idle animation unless a jump is in progress. In the
 * main menu the starting position is recorded so that TransformToNormalPosition can move the
 * player back to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerAnims : MonoBehaviour
{
    public HoldingItem hi;
    public Animator Anim;
    /// <summary>
    /// Methods index this array by position, so reordering entries changes which Animator parameter
    /// each method sets; every name must match a bool parameter on the Animator.
    /// </summary>
    private string[] anims = { "ShootStone", "RoleEyes", "Blink", "Run", "Walk", "Jump", "Axe", "PickAxe", "Sword" };
    public bool PlayMenu;
    public bool PC;
    public bool MainMenu;
    public Button PlayerSelector;
    /// <summary>
    /// jump is set by Jump and cleared only by StopJump, and while it is true the idle loop is
    /// paused. jump1 becomes true 0.4 s after the jump starts.
    /// </summary>
    [HideInInspector] public bool jump;
    [HideInInspector] public bool jump1;
    /// <summary>
    /// tree, block and sword stay true for the length of the axe, pickaxe and sword animations: 1
    /// s, 0.8 s and 0.5 s.
    /// </summary>
    [HideInInspector] public bool tree;
    [HideInInspector] public bool block;
    [HideInInspector] public bool sword;
    private float randAnim;
    private bool start;
    private Vector3 PlayersStartPosition;

    public void Start()
    {
        if (MainMenu)
        {
            // The position is recorded only in the main menu; elsewhere the field stays at
            // Vector3.zero, and TransformToNormalPosition would then use that value.
            PlayersStartPosition = transform.position;
        }

        start = true;
    }

    public void TransformToNormalPosition()
    {
        transform.position = PlayersStartPosition;
    }

    private void Update()
    {
        if (start)
        {
            // StartAnim clears start before its first yield, so only one coroutine is launched per
            // cycle, and Idle sets start again five seconds later. If jump is true, start stays
            // set and the cycle resumes on the first frame after StopJump.
            if (!jump)
            {
                StartCoroutine(StartAnim());
            }
        }


    }


    public void Idle()
    {
        start = true;
        // The integer overload returns 0 to 9. A 9 shoots stones (one in ten), 0 or 1 rolls the
        // eyes, 5 or 6 blinks, and 2, 3, 4, 7 or 8 plays nothing.
        randAnim = Random.Range(0, 10);
        if (!jump)
        {
            if (randAnim > 8)
            {
                ShootStones();
            }
            else if (randAnim < 2)
            {
                RoleEyes();
            }
            else if (randAnim == 5 || randAnim == 6)
            {
                Blink();
            }
        }
    }

    public void ShootStones()
    {
        Anim.SetBool(anims[0], true);
        StartCoroutine(StopStoneShooting());
    }

    public void RoleEyes()
    {
        Anim.SetBool(anims[1], true);
        StartCoroutine(StopEyeRoll());
    }

    public void Blink()
    {
        Anim.SetBool(anims[2], true);
        StartCoroutine(StopBlink());
    }

    /// <summary>
    /// Walk and Run each clear the other's bool, so only one locomotion state is active at a time.
    /// </summary>
    public void Walk()
    {
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[3], false);
        Anim.SetBool(anims[4], true);
    }

    public void Run()
    {
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[3], true);
    }

    public void Jump()
    {
        jump = true;
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[1], false);
        Anim.SetBool(anims[2], false);
        Anim.SetBool(anims[3], false);
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[5], true);
        Anim.SetBool(anims[6], false);
        Anim.SetBool(anims[7], false);
        StartCoroutine(StartJump());
    }

    public void AxeAnim()
    {
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[1], false);
        Anim.SetBool(anims[2], false);
        Anim.SetBool(anims[3], false);
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[5], false);
        Anim.SetBool(anims[6], true);
        Anim.SetBool(anims[7], false);
        tree = true;
        // Both coroutines run together. At 0.3 s FallingTree shows the first child of holding item
        // 5, and at 1 s StopAxeAnim hides it again and clears tree.
        StartCoroutine(FallingTree());
        StartCoroutine(StopAxeAnim());
    }

    public void PickAxeAnim()
    {
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[1], false);
        Anim.SetBool(anims[2], false);
        Anim.SetBool(anims[3], false);
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[5], false);
        Anim.SetBool(anims[6], false);
        Anim.SetBool(anims[7], true);
        block = true;

        StartCoroutine(StopPickAxeAnim());
    }
    
    public void SwordAnim()
    {
        sword = true;
        Anim.SetBool(anims[0], false);
        Anim.SetBool(anims[1], false);
        Anim.SetBool(anims[2], false);
        Anim.SetBool(anims[3], false);
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[5], false);
        Anim.SetBool(anims[6], false);
        Anim.SetBool(anims[7], false);
        Anim.SetBool(anims[8], true);
        StartCoroutine(StopSwordAnim());
    }

    public void StopWalk()
    {
        Anim.SetBool(anims[4], false);
        Anim.SetBool(anims[3], false);

    }

    public void StopJump()
    {
        Anim.SetBool(anims[5], false);
        jump = false;
        jump1 = false;
    }

    private IEnumerator StopStoneShooting()
    {
        yield return new WaitForSeconds(2.1f);
        Anim.SetBool(anims[0], false);
    }
    private IEnumerator StopEyeRoll()
    {
        yield return new WaitForSeconds(3f);
        Anim.SetBool(anims[1], false);
    }

    private IEnumerator StopBlink()
    {
        yield return new WaitForSeconds(1.4f);
        Anim.SetBool(anims[2], false);
    }

    private IEnumerator StopAxeAnim()
    {
        yield return new WaitForSeconds(1f);
        Anim.SetBool(anims[6], false);
        hi.HoldingItems[5].transform.GetChild(0).gameObject.SetActive(false);
        tree = false;
    }

    private IEnumerator StopPickAxeAnim()
    {
        yield return new WaitForSeconds(0.8f);

        Anim.SetBool(anims[7], false);
        block = false;
    }

    private IEnumerator StopSwordAnim()
    {
        yield return new WaitForSeconds(0.5f);
        Anim.SetBool(anims[8], false);
        sword = false;
    }

    private IEnumerator FallingTree()
    {
        yield return new WaitForSeconds(0.3f);
        hi.HoldingItems[5].transform.GetChild(0).gameObject.SetActive(true);
    }



    private IEnumerator StartAnim()
    {
        start = false;
        yield return new WaitForSeconds(5);
        Idle();
    }

    private IEnumerator StartJump()
    {
        yield return new WaitForSeconds(0.4f);
        jump1 = true;

    }

}
