/*
 * Moves the player from the keyboard (PC) or the joystick, faster while sprint is on, and jumps
 * only when the ground check touches ground. It tells PlayerAnims how it moves, restores the saved
 * position of slot Load.NewGame at Start, and saves itself and the sun's time every saveInterval.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Joystick joystick;
    public PlayerAnims pa;
    public SunMovement sm;
    public Transform groundCheck;
    public LayerMask whatIsGround;
    public float checkRadius;
    public float speed;
    public float runSpeed;
    public float jump;
    public float saveInterval;
    public bool PC;
    [HideInInspector] public bool sprint;
    [HideInInspector] public bool isGrounded;
    [HideInInspector] public bool isJumping;
    [HideInInspector] public int JumpCount;

    /// <summary>
    /// The rigidbody is fetched once at Start.
    /// </summary>
    private Rigidbody2D rb;
    /// <summary>
    /// moveInput is set each Update and consumed in FixedUpdate.
    /// </summary>
    private float moveInput;
    private float saveTimer;
    private int newGame;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // The slot is copied once at Start, so later changes to Load.NewGame do not redirect this
        // object's saves.
        newGame = Load.NewGame;

        PlayerData playerData = null;
        // Each slot 1 to 3 has its own file and loader. Any other value, or a missing file, loads
        // nothing, and the player keeps the position the scene gave it.
        if (newGame == 1 && System.IO.File.Exists(Application.persistentDataPath + "/player.data50"))
        {
            playerData = SaveSystem1.LoadPlayer1();
        }
        else if (newGame == 2 && System.IO.File.Exists(Application.persistentDataPath + "/player.data51"))
        {
            playerData = SaveSystem1.LoadPlayer2();
        }
        else if (newGame == 3 && System.IO.File.Exists(Application.persistentDataPath + "/player.data52"))
        {
            playerData = SaveSystem1.LoadPlayer3();
        }
        if (playerData != null)
        {
            transform.position = new Vector3(playerData.position[0], playerData.position[1], playerData.position[2]);
        }
    }

    void FixedUpdate()
    {
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, checkRadius, whatIsGround);
        // Only the horizontal velocity is replaced, so the vertical speed from gravity and jumps
        // carries over.
        rb.velocity = new Vector2(moveInput * (sprint ? runSpeed : speed), rb.velocity.y);
    }

    void Update()
    {
        if (PC)
        {
            // Opposite keys cancel out: holding A and D together gives 0.
            moveInput = 0;
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                moveInput -= 1;
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                moveInput += 1;
            }
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W))
            {
                Jump();
            }
        }
        else
        {
            moveInput = joystick.Horizontal;
        }

        // A jump ends only when the player is grounded and pa.jump1 is also set, which resets
        // JumpCount and stops the jump animation.
        if (isJumping && isGrounded && pa.jump1)
        {
            isJumping = false;
            JumpCount = 0;
            pa.StopJump();
        }
        // Walk or run animations play only while moving and not jumping. Otherwise StopWalk runs
        // every frame.
        if (moveInput != 0 && !isJumping)
        {
            if (sprint)
            {
                pa.Run();
            }
            else
            {
                pa.Walk();
            }
        }
        else
        {
            pa.StopWalk();
        }

        saveTimer += Time.deltaTime;
        // With saveInterval 1, a save happens on the first frame after more than 1 second has
        // built up. The timer then restarts at 0 and drops the excess.
        if (saveTimer > saveInterval)
        {
            saveTimer = 0;
            Save();
        }
    }

    /// <summary>
    /// Public so the on-screen Jump button can call it. It does nothing in the air or during a
    /// jump.
    /// </summary>
    public void Jump()
    {
        if (isGrounded && !isJumping)
        {
            rb.velocity = new Vector2(rb.velocity.x, jump);
            isJumping = true;
            JumpCount++;
            pa.Jump();
        }
    }

    void Save()
    {
        // A slot outside 1 to 3 saves no player data, but the sun's data is still saved.
        if (newGame == 1)
        {
            SaveSystem1.SavePlayer1(this);
        }
        else if (newGame == 2)
        {
            SaveSystem1.SavePlayer2(this);
        }
        else if (newGame == 3)
        {
            SaveSystem1.SavePlayer3(this);
        }
        sm.SaveData();
    }
}
