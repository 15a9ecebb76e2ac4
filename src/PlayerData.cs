/*
 * Copies a PlayerMovement's jump state and world position into a serializable snapshot when it is
 * constructed; the position is stored as a three-element array in x, y, z order.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public bool isGrounded;
    public bool isJumping;
    public float[] position;
    public float jump;
    public int JumpCount;

    public PlayerData(PlayerMovement player)
    {
        jump = player.jump;
        JumpCount = player.JumpCount;
        isJumping = player.isJumping;
        isGrounded = player.isGrounded;

        position = new float[3];
        position[0] = player.transform.position.x;
        position[1] = player.transform.position.y;
        position[2] = player.transform.position.z;
    }
}
