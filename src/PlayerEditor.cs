/*
 * Lets the player tint each sprite of a character built from thirteen child objects under
 * "Player", and keeps those tints per save slot. Start collects the sprites into four group lists,
 * and their order fixes the layout of the flat colors list: six head entries, two arm, one body
 * and four leg. Menu buttons move a small state machine through Part and all. Choosing a group
 * grays it, and choosing a part or "all" opens the colour picker, whose input-field text Update
 * reads each frame and paints onto the chosen sprites. SaveLook turns the current sprite colours
 * back into hex strings in colors and writes the slot held in newGame. LoadLook reads that slot
 * back, or falls back to white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start finds the parts by hierarchy path, so the scene needs a Player object with these exact
/// child names. GameObject.Find returns null for a missing or inactive child, and the later
/// GetComponent calls on that entry then throw.
/// </summary>
public class PlayerEditor : MonoBehaviour
{
    /// <summary>
    /// One "RRGGBB" string per sprite, with no '#'. Indices 0-5 are Head, Eye, Ear, Hat, EyeLid and
    /// EyeBrow; 6-7 are LeftArm and RightArm; 8 is Body; 9-12 are LeftLeg, RightLeg, LeftFoot and
    /// RightFoot. Public so PlayerLookData can take it from the editor.
    /// </summary>
    [HideInInspector]
    public List<string> colors = new List<string>();
    /// <summary>
    /// The four group lists are filled in Start, and their order must match the index layout of
    /// colors.
    /// </summary>
    private List<GameObject> arms = new List<GameObject>();
    private List<GameObject> legs = new List<GameObject>();
    private List<GameObject> headParts = new List<GameObject>();
    private List<GameObject> bodyParts = new List<GameObject>();
    public PlayerAnims pa;
    public SaveName sn;
    public Canvas playerEditor;
    public Canvas saveMenu;
    public Canvas playMenu;
    public GameObject Player;
    public GameObject Game1;
    public GameObject Game2;
    public GameObject Game3;
    public GameObject BackToMenu;
    public GameObject Buttons;
    public GameObject Buttons2;
    public GameObject HeadPartButtons;
    public GameObject BodyPartButtons;
    public GameObject ArmPartButtons;
    public GameObject LegPartButtons;
    public GameObject BackButton;
    public GameObject ColorPicker;
    public GameObject ColorPicker2;
    public GameObject SaveButton;
    public GameObject MainCanvas;
    public GameObject PlayersButton;
    public bool PlayMenu; //check if it is in play menu
    public bool PC;
    public bool MainMenu;


    /// <summary>
    /// Editor screen state: 0 is the top-level buttons, and 1 is a group panel or a whole-character
    /// pick. Values 2, 3, 4 and 5 mean head, arms, body or legs are being coloured. Back steps down
    /// through these values.
    /// </summary>
    private int Part;
    /// <summary>
    /// Index inside the list of the current group, not inside colors; the Edit methods add the
    /// group offsets when they read colors.
    /// </summary>
    private int SpecificPart;
    private GameObject Hat;
    private GameObject Head;
    private GameObject Eye;
    private GameObject EyeBrow;
    private GameObject EyeLid;
    private GameObject Ear;
    private GameObject Body;
    private GameObject LeftArm;
    private GameObject RightArm;
    private GameObject LeftLeg;
    private GameObject LeftFoot;
    private GameObject RightLeg;
    private GameObject RightFoot;
    /// <summary>
    /// Save slot, 1-4, with 4 used from the main menu. With any other value SaveLook writes nothing
    /// and LoadLook falls back to white.
    /// </summary>
    private int newGame;
    /// <summary>
    /// Group-wide colouring mode: 0 is off, 1 is the whole character, and 2-5 match Part's group
    /// numbers. All repaints from the picker every frame while this is nonzero, and Back resets it
    /// to 0.
    /// </summary>
    private int all;


    /// <summary>
    /// Insert at each next index behaves like Add here, so the insertion order below defines each
    /// part's offset in colors.
    /// </summary>
    private void Start() //get the new GameObject ready
    {
        all = 0;
        Hat = GameObject.Find("Player/Hat");
        Head = GameObject.Find("Player/Head");
        Eye = GameObject.Find("Player/Eye");
        EyeBrow = GameObject.Find("Player/EyeBrow");
        EyeLid = GameObject.Find("Player/EyeLid");
        Ear = GameObject.Find("Player/Ear");

        Body = GameObject.Find("Player/Body");
        LeftArm = GameObject.Find("Player/LeftArm");
        RightArm = GameObject.Find("Player/RightArm");

        LeftLeg = GameObject.Find("Player/LeftLeg");
        RightLeg = GameObject.Find("Player/RightLeg");
        LeftFoot = GameObject.Find("Player/LeftFoot");
        RightFoot = GameObject.Find("Player/RightFoot");

        //add everything in lists to have a more standard method for fine tuning the adjustment of the character
        arms.Insert(0, LeftArm);
        arms.Insert(1, RightArm);
        legs.Insert(0, LeftLeg);
        legs.Insert(1, RightLeg);
        legs.Insert(2, LeftFoot);
        legs.Insert(3, RightFoot);
        headParts.Insert(0, Head);
        headParts.Insert(1, Eye);
        headParts.Insert(2, Ear);
        headParts.Insert(3, Hat);
        headParts.Insert(4, EyeLid);
        headParts.Insert(5, EyeBrow);
        bodyParts.Insert(0, Body);

        // Must run after the lists are filled, because it maps colors indices onto them; with
        // empty lists no sprite would be tinted.
        LoadLook();
        if (PlayMenu || MainMenu)
        {
            ColorPicker.SetActive(false);
            SaveButton.SetActive(false);
            HeadPartButtons.SetActive(false);
            BodyPartButtons.SetActive(false);
            ArmPartButtons.SetActive(false);
            LegPartButtons.SetActive(false);
            BackButton.SetActive(true);
            playerEditor.gameObject.SetActive(false);
            Buttons.SetActive(true);
            Part = 0;
        }
    }
    /// <summary>
    /// UpdateColor only runs when one of the menu flags is set. All runs every frame either way but
    /// does nothing while all is 0. All runs second, so in a group-wide pick its colour is the one
    /// that stays.
    /// </summary>
    void Update() //update the color of the Player according to the color picker
    {
        if (PlayMenu || MainMenu)
        {
            UpdateColor();
        }
        All();
    }

    /// <summary>
    /// Paints one sprite from the picker text, expected as "#RRGGBB". The loop drops the first
    /// character whatever it is, so "#A0A0A0" becomes "A0A0A0".
    /// </summary>
    private void UpdateColor()
    {
        string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
        string hexInput = "";
        for (int i = 1; i < color.Length; i++)
        {
            hexInput = hexInput + color[i];
        }
        // Half-typed input such as "#A0A" leaves 3 characters and returns early, so the sprite
        // keeps its last colour. TryParse with HexNumber rejects any non-hex character, and six
        // digits (at most 0xFFFFFF) always fit in an int.
        if (hexInput.Length != 6 || !int.TryParse(hexInput, System.Globalization.NumberStyles.HexNumber, null, out _))
        {
            return; // not yet a whole colour
        }
        // Part 0 or 1 matches no branch, so nothing is painted while only a group panel is open.
        // SpecificPart indexes the group list directly.
        if (Part == 2)
        {
            headParts[SpecificPart].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
        }
        else if (Part == 3)
        {
            arms[SpecificPart].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
        }
        else if (Part == 4)
        {
            bodyParts[SpecificPart].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
        }
        else if (Part == 5)
        {
            legs[SpecificPart].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
        }
    }

    /// <summary>
    /// Parses a base-16 string, so "A0" gives 160.
    /// </summary>
    private int HexToDec(string hex)
    {
        return System.Convert.ToInt32(hex, 16);
    }

    /// <summary>
    /// "X2" pads to at least two uppercase digits, so 10 gives "0A".
    /// </summary>
    private string DecToHex(int value)
    {
        return value.ToString("X2");
    }

    /// <summary>
    /// Scales a 0-1 channel to 0-255 before converting: 0.5 × 255 = 127.5, which Mathf.RoundToInt
    /// rounds to 128, giving "80".
    /// </summary>
    private string FloatNormalizedToHex(float value)
    {
        return DecToHex(Mathf.RoundToInt(value * 255f));
    }

    /// <summary>
    /// Divides by 255 to get a 0-1 channel: "A0" gives 160 / 255 ≈ 0.627.
    /// </summary>
    private float HexToFloatNormalized(string hex)
    {
        return HexToDec(hex) / 255f;
    }

    /// <summary>
    /// Reads three two-character pairs, so the string needs at least six characters, or Substring
    /// throws. The three-argument Color constructor sets alpha to 1. For example, "A0A0A0" gives
    /// about (0.627, 0.627, 0.627).
    /// </summary>
    private Color GetColorFromString(string hexString)
    {
        float redColorFloat = HexToFloatNormalized(hexString.Substring(0, 2));
        float greenColorFloat = HexToFloatNormalized(hexString.Substring(2, 2));
        float blueColorFloat = HexToFloatNormalized(hexString.Substring(4, 2));
        return new Color(redColorFloat, greenColorFloat, blueColorFloat);
    }
    /// <summary>
    /// Alpha is dropped, and channels in 0-1 come out as six uppercase digits. White gives
    /// "FFFFFF", the exact value the Edit methods compare against.
    /// </summary>
    private string GetStringFromColor(Color color)
    {
        string redColorString = FloatNormalizedToHex(color.r);
        string greenColorString = FloatNormalizedToHex(color.g);
        string blueColorString = FloatNormalizedToHex(color.b);
        return redColorString + greenColorString + blueColorString;
    }
    /// <summary>
    /// Both branches pick the save slot and then call LoadLook, which derives newGame again from
    /// the same source, so the slot's saved look is shown. The Player is moved to x = -2 while the
    /// editor is open.
    /// </summary>
    public void openPlayerEditor()
    {
        if (MainMenu)
        {
            playerEditor.gameObject.SetActive(true);
            Buttons.SetActive(true);
            MainCanvas.SetActive(false);
            PlayersButton.SetActive(false);
            newGame = 4;
            LoadLook();
            Player.transform.position = new Vector3(-2f, -1, 0);
        }
        else
        {
            playerEditor.gameObject.SetActive(true);
            Buttons.SetActive(true);
            sn.SetActivity(false);
            Player.transform.position = new Vector3(-2f, -1, 0);
            PlayersButton.SetActive(false);
            newGame = Load.NewGame;
            LoadLook();
        }
    }

    /// <summary>
    /// Hides every group panel regardless of where the editor was left. From the main menu it
    /// restores MainCanvas and asks pa to reposition the player; otherwise it re-enables sn and
    /// puts the Player back at x = 0.
    /// </summary>
    public void closePlayerEditor()
    {
        HeadPartButtons.SetActive(false);
        BodyPartButtons.SetActive(false);
        ArmPartButtons.SetActive(false);
        LegPartButtons.SetActive(false);
        Buttons.SetActive(false);
        PlayersButton.SetActive(true);
        playerEditor.gameObject.SetActive(false);
        if (MainMenu)
        {
            MainCanvas.SetActive(true);
            pa.TransformToNormalPosition();

        }
        else
        {
            sn.SetActivity(true);
            Player.transform.position = new Vector3(0f, -1, 0);
        }
    }
    /// <summary>
    /// Copies the look saved in slot "4" into slot 1, 2 or 3; any other game value does nothing.
    /// colors is replaced before the save call, which receives this editor. The LoadLook that
    /// follows reloads the slot taken from newGame's source, not the game argument.
    /// </summary>
    public void newCharacter(int game)
    {

        switch (game)
        {
            case 1:
                {
                    PlayerLookData copyLookData = SaveSystem1.LoadPlayerLook("4");
                    colors = copyLookData.colors;
                    SaveSystem1.SavePlayerLook(this, "1");
                    LoadLook();
                    break;
                }
            case 2:
                {
                    PlayerLookData copyLookData = SaveSystem1.LoadPlayerLook("4");
                    colors = copyLookData.colors;
                    SaveSystem1.SavePlayerLook(this, "2");
                    LoadLook();
                    break;
                }
            case 3:
                {
                    PlayerLookData copyLookData = SaveSystem1.LoadPlayerLook("4");
                    colors = copyLookData.colors;
                    SaveSystem1.SavePlayerLook(this, "3");
                    LoadLook();
                    break;
                }
        }
      
    }

    /// <summary>
    /// White leaves each sprite in its own colours, because a SpriteRenderer colour tints the
    /// sprite. This wipes both the gray highlight and any loaded tints, so the paths that return to
    /// the top level call LoadLook afterwards.
    /// </summary>
    public void Clear()
    {
        //reset colors if the player back'ed. makes sure that not every selector is darker colored then after
        for (int i = 0; i < headParts.Count; i++)
        {
            headParts[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }
        for (int i = 0; i < arms.Count; i++)
        {
            arms[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }
        for (int i = 0; i < legs.Count; i++)
        {
            legs[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }
        for (int i = 0; i < bodyParts.Count; i++)
        {
            bodyParts[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }
    }
    /// <summary>
    /// A 0.5 gray tint marks which group is selected, after Clear has removed the tint from any
    /// group chosen earlier.
    /// </summary>
    public void HeadParts()
    {
        Clear();
        Buttons.SetActive(false);
        HeadPartButtons.SetActive(true);
        Part = 1;
        for (int i = 0; i < headParts.Count; i++)
        {
            headParts[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        }


    }

    public void Arms()
    {
        Clear();
        Buttons.SetActive(false);
        ArmPartButtons.SetActive(true);
        // All four group methods set Part to 1, so Back from any group panel returns to the
        // top-level buttons.
        Part = 1;
        for (int i = 0; i < arms.Count; i++)
        {
            arms[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void Legs()
    {
        Clear();
        Buttons.SetActive(false);
        LegPartButtons.SetActive(true);
        Part = 1;
        for (int i = 0; i < legs.Count; i++)
        {
            legs[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void BodyParts()
    {
        Clear();
        Buttons.SetActive(false);
        BodyPartButtons.SetActive(true);
        Part = 1;
        for (int i = 0; i < bodyParts.Count; i++)
        {
            bodyParts[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// part is 0-5 in headParts order, which is also its colors index. A stored "FFFFFF" counts as
    /// untinted, and the picker then starts at "#A0A0A0". The sprite takes the picker colour on the
    /// next UpdateColor, while Clear removes the gray from the other head parts.
    /// </summary>
    public void EditHead(int part)
    {
        SpecificPart = part;
        Part = 2;
        HeadPartButtons.SetActive(false);
        ColorPicker.SetActive(true);
        SaveButton.SetActive(true);
        Clear();
        if (colors[part] != "FFFFFF")
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#" + colors[part];
        }
        else
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
        }
    }
    /// <summary>
    /// Arm entries start after the head entries, so part 1 (RightArm) reads colors[6 + 1] =
    /// colors[7]. Clear coming after the text is set makes no difference, since the text only takes
    /// effect in Update.
    /// </summary>
    public void EditArms(int part)
    {
        SpecificPart = part;
        Part = 3;
        ArmPartButtons.SetActive(false);
        SaveButton.SetActive(true);
        ColorPicker.SetActive(true);
        if (colors[part + headParts.Count] != "FFFFFF")
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#" + colors[part + headParts.Count];
        }
        else
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
        }
        Clear();
    }
    /// <summary>
    /// The body entry sits after 6 head and 2 arm entries, at colors[8]; bodyParts holds only index
    /// 0.
    /// </summary>
    public void EditBody(int part)
    {
        SpecificPart = part;
        Part = 4;
        BodyPartButtons.SetActive(false);
        SaveButton.SetActive(true);
        ColorPicker.SetActive(true);
        if (colors[part + headParts.Count + arms.Count] != "FFFFFF")
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#" + colors[part + headParts.Count + arms.Count];
            Debug.Log(colors[part + headParts.Count + arms.Count]);
        }
        else
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
        }
        Clear();
    }
    /// <summary>
    /// Leg entries start at 6 + 2 + 1 = 9, so part 3 (RightFoot) reads colors[12].
    /// </summary>
    public void EditLegs(int part)
    {
        SpecificPart = part;
        Part = 5;
        LegPartButtons.SetActive(false);
        SaveButton.SetActive(true);
        ColorPicker.SetActive(true);
        if (colors[part + headParts.Count + arms.Count + bodyParts.Count] != "FFFFFF")
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#" + colors[part + headParts.Count + arms.Count + bodyParts.Count];
            Debug.Log(colors[part + headParts.Count + arms.Count + bodyParts.Count]);
        }
        else
        {
            ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
        }
        Clear();
    }
    /// <summary>
    /// Setting all to 0 first stops All from repainting over the screen Back restores. Unsaved
    /// picker previews are discarded by Clear. Only the Part 1 and Part 0 branches reload the saved
    /// look.
    /// </summary>
    public void Back()
    {
        all = 0;
        ColorPicker.SetActive(false);
        SaveButton.SetActive(false);
        if (Part == 1)
        {
            Part = 0;
            Clear();
            Buttons.SetActive(true);
            HeadPartButtons.SetActive(false);
            BodyPartButtons.SetActive(false);
            ArmPartButtons.SetActive(false);
            LegPartButtons.SetActive(false);
            LoadLook();
        }
        else if (Part == 2)
        {
            Part = 1;
            Clear();
            HeadPartButtons.SetActive(true);
            for (int i = 0; i < headParts.Count; i++)
            {
                headParts[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else if (Part == 3)
        {
            Part = 1;
            Clear();
            ArmPartButtons.SetActive(true);
            for (int i = 0; i < arms.Count; i++)
            {
                arms[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
            }

        }
        else if (Part == 4)
        {
            Part = 1;
            Clear();
            BodyPartButtons.SetActive(true);
            for (int i = 0; i < bodyParts.Count; i++)
            {
                bodyParts[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else if (Part == 5)
        {
            Part = 1;
            Clear();
            LegPartButtons.SetActive(true);
            for (int i = 0; i < legs.Count; i++)
            {
                legs[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        else if (Part == 0)
        {
            Clear();
            LoadLook();
            closePlayerEditor();
        }
    }
    /// <summary>
    /// Case 1 colours the whole character from the top-level buttons, and cases 2-5 colour one
    /// group from its panel. Part is set to the same number so SaveLook's checks match, and Back
    /// then returns to the top level after case 1 or to that group's panel after cases 2-5.
    /// SpecificPart is left unchanged, so UpdateColor may still paint one part, but All overwrites
    /// it in the same frame.
    /// </summary>
    public void SelectAll(int parts)
    {
        switch (parts)
        {
            case 1:
                {
                    all = 1;
                    Buttons.SetActive(false);
                    SaveButton.SetActive(true);
                    ColorPicker.SetActive(true);
                    ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
                    Part = 1;
                    break;
                }
            case 2:
                {
                    all = 2;
                    HeadPartButtons.SetActive(false);
                    SaveButton.SetActive(true);
                    ColorPicker.SetActive(true);
                    ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
                    Part = 2;
                    break;
                }
            case 3:
                {
                    all = 3;
                    ArmPartButtons.SetActive(false);
                    SaveButton.SetActive(true);
                    ColorPicker.SetActive(true);
                    ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
                    Part = 3;
                    break;

                }
            case 4:
                {
                    all = 4;
                    BodyPartButtons.SetActive(false);
                    SaveButton.SetActive(true);
                    ColorPicker.SetActive(true);
                    ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
                    Part = 4;
                    break;
                }
            case 5:
                {
                    all = 5;
                    LegPartButtons.SetActive(false);
                    SaveButton.SetActive(true);
                    ColorPicker.SetActive(true);
                    ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text = "#A0A0A0";
                    Part = 5;
                    break;
                }
        }
    }
    /// <summary>
    /// Runs every frame from Update and applies the picker text to every sprite covered by all.
    /// Each case strips the first character the same way as UpdateColor.
    /// </summary>
    public void All()
    {
        switch (all)
        {
            case 0:
                {
                    break;
                }
            // Whole character: all four lists get the same colour.
            case 1:
                {
                    string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
                    string hexInput = "";
                    for (int i = 1; i < color.Length; i++)
                    {
                        hexInput = hexInput + color[i];
                    }
                    for (int i = 0; i < headParts.Count; i++)
                    {
                        headParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    for (int i = 0; i < arms.Count; i++)
                    {
                        arms[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    for (int i = 0; i < bodyParts.Count; i++)
                    {
                        bodyParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    for (int i = 0; i < legs.Count; i++)
                    {
                        legs[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    break;
                }
            case 2:
                {
                    string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
                    string hexInput = "";
                    for (int i = 1; i < color.Length; i++)
                    {
                        hexInput = hexInput + color[i];
                    }
                    for (int i = 0; i < headParts.Count; i++)
                    {
                        headParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    break;

                }
            case 3:
                {
                    string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
                    string hexInput = "";
                    for (int i = 1; i < color.Length; i++)
                    {
                        hexInput = hexInput + color[i];
                    }
                    for (int i = 0; i < arms.Count; i++)
                    {
                        arms[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    break;
                }
            case 4:
                {
                    string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
                    string hexInput = "";
                    for (int i = 1; i < color.Length; i++)
                    {
                        hexInput = hexInput + color[i];
                    }
                    for (int i = 0; i < bodyParts.Count; i++)
                    {
                        bodyParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    break;
                }
            case 5:
                {
                    string color = ColorPicker.gameObject.transform.GetChild(3).GetComponent<InputField>().text;
                    string hexInput = "";
                    for (int i = 1; i < color.Length; i++)
                    {
                        hexInput = hexInput + color[i];
                    }
                    for (int i = 0; i < legs.Count; i++)
                    {
                        legs[i].GetComponent<SpriteRenderer>().color = GetColorFromString(hexInput);
                    }
                    break;
                }
        }

    }
    /// <summary>
    /// Stores the sprites' current colours, not the picker text, so the saved value is whatever
    /// Update last painted. Each branch writes only the entries its selection covers, using the
    /// same offsets as the Edit methods; other entries keep their loaded values.
    /// </summary>
    public void SaveLook()
    {
        if (Part == 1)
        {
            if (all == 1)
            {
                for (int i = 0; i < headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(headParts[i].GetComponent<SpriteRenderer>().color);
                }
                // Loop indices run over colors positions and are shifted back by the earlier
                // groups' counts to index the group list; for example, i = 7 maps to arms[1].
                for (int i = headParts.Count; i < arms.Count + headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(arms[i - headParts.Count].GetComponent<SpriteRenderer>().color);
                }
                for (int i = headParts.Count + arms.Count; i < bodyParts.Count + arms.Count + headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(bodyParts[i - headParts.Count - arms.Count].GetComponent<SpriteRenderer>().color);
                }
                for (int i = headParts.Count + arms.Count + bodyParts.Count; i < legs.Count + headParts.Count + arms.Count + bodyParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(legs[i - headParts.Count - arms.Count - bodyParts.Count].GetComponent<SpriteRenderer>().color);
                }
            }
        }
        else if (Part == 2)
        {
            if (all == 2)
            {
                for (int i = 0; i < headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(headParts[i].GetComponent<SpriteRenderer>().color);
                }
            }
            else
            {
                colors[SpecificPart] = GetStringFromColor(headParts[SpecificPart].GetComponent<SpriteRenderer>().color);
            }
        }
        else if (Part == 3)
        {
            if (all == 3)
            {
                for (int i = headParts.Count; i < arms.Count + headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(arms[i - headParts.Count].GetComponent<SpriteRenderer>().color);
                }
            }
            else
            {
                // SpecificPart is a group index, so the arm entry is offset by the 6 head entries.
                colors[SpecificPart + headParts.Count] = GetStringFromColor(arms[SpecificPart].GetComponent<SpriteRenderer>().color);
            }
        }
        else if (Part == 4)
        {
            if (all == 4)
            {
                for (int i = headParts.Count + arms.Count; i < bodyParts.Count + arms.Count + headParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(bodyParts[i - headParts.Count - arms.Count].GetComponent<SpriteRenderer>().color);
                }
            }
            else
            {
                colors[SpecificPart + headParts.Count + arms.Count] = GetStringFromColor(bodyParts[SpecificPart].GetComponent<SpriteRenderer>().color);
            }
        }
        else if (Part == 5)
        {
            if (all == 5)
            {
                for (int i = headParts.Count + arms.Count + bodyParts.Count; i < legs.Count + headParts.Count + arms.Count + bodyParts.Count; i++)
                {
                    colors[i] = GetStringFromColor(legs[i - headParts.Count - arms.Count - bodyParts.Count].GetComponent<SpriteRenderer>().color);
                }
            }
            else
            {
                colors[SpecificPart + headParts.Count + arms.Count + bodyParts.Count] = GetStringFromColor(legs[SpecificPart].GetComponent<SpriteRenderer>().color);
            }
        }
        // The file is written to the slot held in newGame, set by the last LoadLook or
        // openPlayerEditor. Values outside 1-4 write nothing.
        if (newGame == 1)
        {
            SaveSystem1.SavePlayerLook(this, "1");
        }
        else if (newGame == 2)
        {
            SaveSystem1.SavePlayerLook(this, "2");
        }
        else if (newGame == 3)
        {
            SaveSystem1.SavePlayerLook(this, "3");
        }
        else if (newGame == 4)
        {
            SaveSystem1.SavePlayerLook(this, "4");
        }
    }

    /// <summary>
    /// Picks the slot first (4 in the main menu, otherwise Load.NewGame), then checks for that
    /// slot's file under Application.persistentDataPath before asking SaveSystem1 for it. A found
    /// file replaces colors with the loaded list.
    /// </summary>
    public void LoadLook()
    {

        if(MainMenu)
        {
            newGame = 4;
        }
        else
        {
            newGame = Load.NewGame;

        }
        string path1 = Application.persistentDataPath + "/playerLookData.1";
        string path2 = Application.persistentDataPath + "/playerLookData.2";
        string path3 = Application.persistentDataPath + "/playerLookData.3";
        string path4 = Application.persistentDataPath + "/playerLookData.4";
        bool haveFile = false;

        if (newGame == 1 && System.IO.File.Exists(path1))
        {
            PlayerLookData data = SaveSystem1.LoadPlayerLook("1");
            colors = data.colors;
            haveFile = true;
        }
        else if (newGame == 2 && System.IO.File.Exists(path2))
        {
            PlayerLookData data = SaveSystem1.LoadPlayerLook("2");
            colors = data.colors;
            haveFile = true;
        }
        else if (newGame == 3 && System.IO.File.Exists(path3))
        {
            PlayerLookData data = SaveSystem1.LoadPlayerLook("3");
            colors = data.colors;
            haveFile = true;
        }
        else if (newGame == 4 && System.IO.File.Exists(path4))
        {
            PlayerLookData data = SaveSystem1.LoadPlayerLook("4");
            colors = data.colors;

            haveFile = true;
        }

        // Entries are mapped by index range onto the four groups. Entries past index 12 match no
        // range and are ignored, and a shorter list leaves the remaining sprites as they were.
        if (haveFile) 
        {
            for (int i = 0; i < colors.Count; i++)
            {
                if (i < headParts.Count)
                {
                    headParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= headParts.Count && i < arms.Count + headParts.Count)
                {
                    arms[i - headParts.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= arms.Count + headParts.Count && i < bodyParts.Count + arms.Count + headParts.Count)
                {
                    bodyParts[i - headParts.Count - arms.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= bodyParts.Count + arms.Count + headParts.Count && i < legs.Count + bodyParts.Count + arms.Count + headParts.Count)
                {
                    legs[i - headParts.Count - arms.Count - bodyParts.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
            }
        }
        else 
        {

            // With no file the look resets to 13 "FFFFFF" entries, one per sprite (6 + 2 + 1 + 4).
            // White shows each sprite untinted, and the Edit methods treat it as no colour chosen.
            colors.Clear();
            for (int i = 0; i < 13; i++)
            {
                colors.Insert(i, "FFFFFF");
            }
            // Same index-range mapping as the loaded case, so every sprite ends up white.
            for (int i = 0; i < colors.Count; i++)
            {
                if (i < headParts.Count)
                {
                    headParts[i].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= headParts.Count && i < arms.Count + headParts.Count)
                {
                    arms[i - headParts.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= arms.Count + headParts.Count && i < bodyParts.Count + arms.Count + headParts.Count)
                {
                    bodyParts[i - headParts.Count - arms.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
                else if (i >= bodyParts.Count + arms.Count + headParts.Count && i < legs.Count + bodyParts.Count + arms.Count + headParts.Count)
                {
                    legs[i - headParts.Count - arms.Count - bodyParts.Count].GetComponent<SpriteRenderer>().color = GetColorFromString(colors[i]);
                }
            }
        }
       
    }
}

/// <summary>
/// Serializable wrapper for one slot's colour list. The constructor stores a reference to the
/// editor's colors list, not a copy, so both refer to the same list object until the editor assigns
/// a different one.
/// </summary>
[Serializable]
public class PlayerLookData
{

    public List<string> colors = new List<string>();
    public PlayerLookData(PlayerEditor playerEditor)
    {
        
        colors = playerEditor.colors;
    }
}
