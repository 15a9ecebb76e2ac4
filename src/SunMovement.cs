/*
 * Moves the sun along an ellipse each frame and saves or restores its angle for each save slot.
 * timeCounter grows by speed per second and gives x = cos times width and y = sin times height.
 * The ellipse is centred on the player's x in game scenes and on the origin in the main scene.
 * Speed copies speed every frame for SunLight to read.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class SunMovement : MonoBehaviour
{

    public GameObject Sun;

    public GameObject Player;

    public float speed;

    public float width;

    public float height;

    public bool MainScene;

    [HideInInspector] public float Speed;
    [HideInInspector] public float timeCounter;

    /// <summary>
    /// Slot number copied from Load.NewGame in Start; only slots 1, 2 and 3 are saved or loaded.
    /// </summary>
    float newGame;

    void Start()
    {
        string path = Application.persistentDataPath + "/sunData.data2" + Load.NewGame;
        newGame = Load.NewGame;

        // The main scene never restores a saved angle; game scenes do when the slot's file exists.
        if (System.IO.File.Exists(path) && !MainScene)
        {
            LoadData();
        }
    }

    void Update()
    {
        // timeCounter is an angle in radians, so a full cycle takes 2π/speed seconds, about 63
        // seconds at speed 0.1; at timeCounter π/2 the sun sits straight up at height.
        timeCounter += Time.deltaTime * speed;

        Speed = speed;

        if (!MainScene)
        {
            float x = Mathf.Cos(timeCounter) * width + Player.transform.position.x;
            float y = Mathf.Sin(timeCounter) * height;
            float z = 0;

            Sun.transform.position = new Vector3(x, y, z);
        }
        else
        {
            float x = Mathf.Cos(timeCounter) * width;
            float y = Mathf.Sin(timeCounter) * height;
            float z = 0;

            Sun.transform.position = new Vector3(x, y, z);
        }


        
    }

    #region Save/Load

    public void SaveData()
    {
        if (newGame == 1)
        {
            SaveSystem1.SaveSunData(this, "1");
        }
        else if (newGame == 2)
        {
            SaveSystem1.SaveSunData(this, "2");
        }
        else if (newGame == 3)
        {
            SaveSystem1.SaveSunData(this, "3");
        }
    }

    public void LoadData()
    {
        string path1 = Application.persistentDataPath + "/sunData.data21";
        string path2 = Application.persistentDataPath + "/sunData.data22";
        string path3 = Application.persistentDataPath + "/sunData.data23";

        if (newGame == 1 && System.IO.File.Exists(path1))
        {
            SunData data = SaveSystem1.LoadSunData("1");
            timeCounter = data.timeCounter;
        }
        else if (newGame == 2 && System.IO.File.Exists(path2))
        {
            SunData data = SaveSystem1.LoadSunData("2");
            timeCounter = data.timeCounter;
        }
        else if (newGame == 3 && System.IO.File.Exists(path3))
        {
            SunData data = SaveSystem1.LoadSunData("3");
            timeCounter = data.timeCounter;
        }
        
    }

    #endregion

}
