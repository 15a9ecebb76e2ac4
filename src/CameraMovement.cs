/*
 * On start, places the camera at the saved player position for the chosen save slot, then eases it
 * toward the target plus offset on every physics step.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Vector3 offset;
    public Transform target;
    public float smoothSpeed = 0.125f;
    private float newGame;

    void Start()
    {
        // Load.NewGame picks save slot 1, 2 or 3. Any other value, or a missing slot file, leaves
        // the camera where the scene placed it.
        newGame = Load.NewGame;

        string path1 = Application.persistentDataPath + "/player.data50";
        string path2 = Application.persistentDataPath + "/player.data51";
        string path3 = Application.persistentDataPath + "/player.data52";
        if (newGame == 1)
        {
            // Each slot checks its own file first, so a loader is only called for a slot that has
            // saved player data.
            if (System.IO.File.Exists(path1))
            {
                PlayerData playerData = SaveSystem1.LoadPlayer1();
                Vector3 ve3;
                ve3.x = playerData.position[0];
                ve3.y = playerData.position[1];
                ve3.z = playerData.position[2] + 10;
                this.gameObject.transform.position = ve3;
            }
        }
        else if (newGame == 2)
        {
            if (System.IO.File.Exists(path2))
            {
                PlayerData playerData = SaveSystem1.LoadPlayer2();
                Vector3 ve3;
                ve3.x = playerData.position[0];
                ve3.y = playerData.position[1];
                ve3.z = playerData.position[2] + 10;
                this.gameObject.transform.position = ve3;
            }
        }
        else if (newGame == 3)
        {
            if (System.IO.File.Exists(path3))
            {
                PlayerData playerData = SaveSystem1.LoadPlayer3();
                Vector3 ve3;
                ve3.x = playerData.position[0];
                ve3.y = playerData.position[1];
                ve3.z = playerData.position[2] + 10;
                this.gameObject.transform.position = ve3;
            }
        }
    }

    void FixedUpdate()
    {
        Vector3 desiredPosition = target.position + offset;
        // A Lerp factor of 0.125 covers an eighth of the remaining gap per step: 8 units behind
        // the target becomes 7 after one step, so the camera trails and then settles.
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;
    }
}
