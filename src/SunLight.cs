/*
 * Drives the global Light2D and the torch lights from the sun's position each frame, and shows or
 * hides up to nine tilemaps. Start hides the tilemaps, picks a fade divisor and a torch step from
 * PC and MainMenu, and sets the light to startLightIntensity. Each Update then runs Lighting,
 * which reads the sun's position and the pause state and follows one of two modes chosen by stars.
 * Without stars, it dims the light and widens the torches while the sun is at or left of the
 * player, and otherwise brightens them back while the earlier intensity is below 1. With stars, it
 * shows the tilemaps once per pass while the sun is well to the left and hides them again on the
 * right.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;

public class SunLight : MonoBehaviour
{
    public SunMovement sm;

    public PauseMenu psm;

    public PlayerMovement pm;

    public Stars s;

    public TorchAnim ta;

    public GameObject Sun;

    public GameObject Light;

    public GameObject Player;

    public Tilemap foreGround1;
    public Tilemap foreGround2;
    public Tilemap foreGround3;
    public Tilemap foreGround4;
    public Tilemap foreGround5;
    public Tilemap foreGround6;
    public Tilemap foreGround7;
    public Tilemap foreGround8;
    public Tilemap foreGround9;

    public float Intensity;

    /// <summary>
    /// Divisor of every per-frame intensity step; each branch of Start sets it to 65 or 10, so the
    /// inspector value is replaced.
    /// </summary>
    public float darkLightIntensity;

    public bool MainMenu;

    public bool stars;

    /// <summary>
    /// Selects the slower PC settings: divisor 65, a torch step of 0.8 times sm.speed and a
    /// starting torch radius of 0.1.
    /// </summary>
    public bool PC;

    public float startLightIntensity;

    /// <summary>
    /// Set when any TorchLight radius passes 16, and cleared while the light dims or is reset, so
    /// readers see the latest frame's value.
    /// </summary>
    [HideInInspector] public bool night = false;

    //Private state
    bool start;

    /// <summary>
    /// Stays false in the main menu, where psm is never read.
    /// </summary>
    bool paused;

    /// <summary>
    /// Radius written to every TorchLight-tagged light; it grows or shrinks by AddLight each frame
    /// and drops to 2 when the sun rises past 0.4 times sm.height.
    /// </summary>
    float TorchLight;

    float AddLight;

    void Start()
    {
        paused = false;
        start = true;
        // The tilemaps start hidden; stars mode turns them on only once the sun is well left of
        // the player.
        foreGround1.GetComponent<TilemapRenderer>().enabled = false;
        foreGround2.GetComponent<TilemapRenderer>().enabled = false;
        foreGround3.GetComponent<TilemapRenderer>().enabled = false;
        if (!MainMenu)
        {
            foreGround4.GetComponent<TilemapRenderer>().enabled = false;
            foreGround5.GetComponent<TilemapRenderer>().enabled = false;
            foreGround6.GetComponent<TilemapRenderer>().enabled = false;
            foreGround7.GetComponent<TilemapRenderer>().enabled = false;
            foreGround8.GetComponent<TilemapRenderer>().enabled = false;
            foreGround9.GetComponent<TilemapRenderer>().enabled = false;
        }


        if (PC)
        {
            darkLightIntensity = 65;
            // With sm.speed 0.1, a PC build widens or narrows the torches by 0.08 per frame,
            // against 0.2 for other builds.
            AddLight = sm.speed*0.8f;
            TorchLight = AddLight;
            foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
            {
                light.GetComponent<Light2D>().pointLightOuterRadius = 0.1f;
            }
        }
        else if (!MainMenu && !PC)
        {
            // Outside PC and the menu the divisor is 10, so each intensity step is 6.5 times
            // larger than on PC.
            darkLightIntensity = 10;
            AddLight = sm.speed*2;
            TorchLight = AddLight;
            foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
            {
                light.GetComponent<Light2D>().pointLightOuterRadius = 2f;
            }
        }
        else
        {
            darkLightIntensity = 65;
        }


        Light2D light2 = Light.GetComponent<Light2D>();
        // Intensity keeps the light's value from before the override, and the first frame's
        // Intensity < 1 test may use it.
        Intensity = light2.intensity;
        light2.intensity = startLightIntensity;


    }

    void Update()
    {
        Lighting();
    }

    void Lighting()
    {
        if (!MainMenu)
        {
            paused = psm.IsPaused;
        }

        Vector3 Pos = Sun.transform.position;

        if (!stars)
        {
            if (!MainMenu)
            {
                foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                {
                    if (light.GetComponent<Light2D>().pointLightOuterRadius > 16f)
                    {
                        night = true;
                    }
                }
            }
            // Acts only while the sun is within 0.6 times sm.height of zero vertically: with
            // sm.height 10, y must be above -6 and at most 6.
            if (Pos.y <= sm.height / 2 + sm.height/10 && Pos.y > sm.height / -2 - sm.height / 10)
            {
                // When the sun is at or left of the player, the light dims by sm.Speed over the
                // divisor each frame, for example 0.1 / 10 = 0.01, and the torches widen.
                if (Pos.x - Player.transform.position.x <= 0 && (!paused))
                { 
                    Light2D light1 = Light.GetComponent<Light2D>();
                    Intensity = light1.intensity;
                    light1.intensity -= sm.Speed/darkLightIntensity;

                    if (!MainMenu)
                    {
                        TorchLight += AddLight;
                        foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                        {
                            light.GetComponent<Light2D>().pointLightOuterRadius = TorchLight;
                        }
                    }
                    night = false;
                }
                else if (Intensity < 1 && (!paused))
                {
                    // Intensity holds the value before this frame's step, so brightening stops
                    // once the previous frame's value reached 1 or more.
                    Light2D light1 = Light.GetComponent<Light2D>();
                    Intensity = light1.intensity;
                    light1.intensity += sm.Speed/ darkLightIntensity;

                    if (!MainMenu)
                    {
                        TorchLight -= AddLight;
                        foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                        {
                            light.GetComponent<Light2D>().pointLightOuterRadius = TorchLight;
                        }
                    }
                }

                // Above 0.4 times sm.height (y over 4 for a height of 10), the light returns to
                // startLightIntensity and the torches to radius 2, overriding any step taken just
                // above.
                if (Pos.y > sm.height / 2 - sm.height / 10)
                {
                    Light2D light1 = Light.GetComponent<Light2D>();
                    Intensity = light1.intensity;
                    light1.intensity = startLightIntensity;

                    if (!MainMenu)
                    {
                        TorchLight = 2f;
                        foreach (GameObject light in GameObject.FindGameObjectsWithTag("TorchLight"))
                        {
                            light.GetComponent<Light2D>().pointLightOuterRadius = TorchLight;
                        }
                    }

                    night = false;
                    return;
                }
            }
        }

        else if (stars)
        {
            if (Pos.y <= sm.height / 2 + sm.height / 10 && Pos.y > sm.height / -2 - sm.height / 10)
            {
                // Stars mode needs the sun at least a tenth of sm.width left of the player, for
                // example 2 units for a width of 20.
                if (Pos.x - Player.transform.position.x <= sm.width /-10f && (!paused))
                {
                    // start makes this reset-and-show run once per pass; it is set again only when
                    // the tilemaps are hidden below.
                    if (start)
                    {
                        Light2D light1 = Light.GetComponent<Light2D>();
                        Intensity = light1.intensity;
                        light1.intensity = startLightIntensity;
                        start = false;
                        foreGround1.GetComponent<TilemapRenderer>().enabled = true;
                        foreGround2.GetComponent<TilemapRenderer>().enabled = true;
                        foreGround3.GetComponent<TilemapRenderer>().enabled = true;

                        if (!MainMenu)
                        {
                            foreGround4.GetComponent<TilemapRenderer>().enabled = true;
                            foreGround5.GetComponent<TilemapRenderer>().enabled = true;
                            foreGround6.GetComponent<TilemapRenderer>().enabled = true;
                            foreGround7.GetComponent<TilemapRenderer>().enabled = true;
                            foreGround8.GetComponent<TilemapRenderer>().enabled = true;
                            foreGround9.GetComponent<TilemapRenderer>().enabled = true;
                        }
                        
                    }

                    // Brightens only while the sun is below zero, at 1.5 times the usual step.
                    if (Pos.y < 0)
                    {
                        Light2D light1 = Light.GetComponent<Light2D>();
                        Intensity = light1.intensity;
                        light1.intensity += sm.Speed*1.5f / darkLightIntensity;
                    }

                    return;
                }

                else if (Pos.x - Player.transform.position.x >= 0 && (!paused))
                {
                    // When the sun is at or right of the player, the light dims at 1.5 times the
                    // step; positions between -width/10 and 0 change nothing.
                    Light2D light1 = Light.GetComponent<Light2D>();
                    Intensity = light1.intensity;
                    light1.intensity -= sm.Speed*1.5f/darkLightIntensity;

                    if (MainMenu)
                    {
                        if (Pos.y > 0)
                        {
                            foreGround1.GetComponent<TilemapRenderer>().enabled = false;
                            foreGround2.GetComponent<TilemapRenderer>().enabled = false;
                            foreGround3.GetComponent<TilemapRenderer>().enabled = false;
                            start = true;
                        }
                    }
                    else if (Pos.y > sm.height / -10)
                    {
                        // Outside the menu, all nine tilemaps hide once the sun rises above -0.1
                        // times sm.height; the menu hides its three only above zero.
                        foreGround1.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround2.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround3.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround4.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround5.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround6.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround7.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround8.GetComponent<TilemapRenderer>().enabled = false;
                        foreGround9.GetComponent<TilemapRenderer>().enabled = false;
                        start = true;
                    }
                    
                }
            }
        }
    }
}
