/*
 * Moves an enemy that wanders randomly until the player enters its trigger, then chases the player
 * horizontally from then on. It jumps when a tile sits in the cell ahead at its feet height.
 * Horizontal speed is rerolled every four seconds, and FixedUpdate reapplies the chosen direction
 * and speed to the rigidbody each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemyScript : MonoBehaviour
{
    public ProceduralGeneration pr;
    public Transform groundCheck;
    public LayerMask whatIsGround;
    public float checkRadius;
    public float jumpForce;
    public GameObject Player;
    public Tilemap Map;

    private Rigidbody2D rb;
    private bool isGrounded;
    private float moveInput;
    private bool PlayerEntered;
    private int jumpCount;
    private float speed;
    private Vector3 Pos;
    private Vector3 prePos;
    private Coroutine idle;

    void Start()
    {
        // The int overload excludes the maximum, so the first speed is 0 to 5; Speed later rerolls
        // it to 3, 4 or 5.
        speed = Random.Range(0, 6);
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(Speed());
    }

    void FixedUpdate()
    {
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, checkRadius, whatIsGround);
        rb.velocity = new Vector2(moveInput * speed, rb.velocity.y);
    }

    void Update()
    {
        int x = (int)System.Math.Floor(transform.position.x + moveInput);
        if (PlayerEntered)
        {
            Pos = gameObject.transform.position;
            // If the position hasn't changed since the last frame, the enemy is nudged up 0.1
            // units to free it.
            if (prePos == Pos)
            {
                Vector3 position = gameObject.transform.position;
                position.y += 0.1f;
                transform.position = position;
            }
            if (Player.transform.position.x > (transform.position.x))
            {
                walk(1);
            }
            else if (Player.transform.position.x < (transform.position.x))
            {
                walk(-1);
            }
            else
            {
                walk(0);
            }

            // The probe column is one unit ahead in the walking direction. For example, x 4.3
            // walking right checks floor(5.3) = 5, which is then shifted by MapPosition like a
            // placement cell.
            if (moveInput == 1)
            {
                x = (int)System.Math.Floor(transform.position.x + 1);
            }
            else if (moveInput == -1)
            {
                x = (int)System.Math.Floor(transform.position.x - 1);
            }
        }
        else if (idle == null)
        {
            idle = StartCoroutine(Idle());
        }

        int y = (int)System.Math.Floor(transform.position.y);
        int Tilemap_x_modifier = System.Convert.ToInt32(pr.MapPosition.x);
        int Tilemap_y_modifier = System.Convert.ToInt32(pr.MapPosition.y);
        Vector3Int TileLocation = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier, 0);
        if (Map.GetTile(TileLocation) != null)
        {
            Jump();
        }
        prePos = Pos;
    }

    void walk(float MoveInput)
    {
        moveInput = MoveInput;
    }

    void Jump()
    {
        if (isGrounded)
        {
            // Replaces the whole velocity, dropping horizontal motion until the next FixedUpdate
            // sets it again.
            rb.velocity = Vector2.up * jumpForce;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            PlayerEntered = true;
        }
    }

    IEnumerator Speed()
    {
        yield return new WaitForSeconds(4);
        speed = Random.Range(3, 6);
        StartCoroutine(Speed());
    }

    IEnumerator Idle()
    {
        yield return new WaitForSeconds(2);
        // Random.Range(0, 2) returns 0 or 1, giving an even pick between right and left.
        if (Random.Range(0, 2) == 1)
        {
            walk(1);
        }
        else
        {
            walk(-1);
        }
        if (!PlayerEntered)
        {
            StartCoroutine(Idle());
        }
    }
}
