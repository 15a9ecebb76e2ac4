/*
 * Runs the hotbar inventory with two parallel lists: per slot, an item id (an index into the item
 * registry, 0 meaning empty) and a count. There are seven slots plus an armor slot at index 7.
 * Start fills defaults, swaps in a saved inventory if one exists, and draws the slots. SlotButton
 * handles clicks: selecting, double-click drops, lifting a stack onto a cursor slot after a long
 * press, and placing it again. UpdateSlots redraws from the lists and saves after every change,
 * and HoldingItem is told whenever the selected item changes.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.SceneManagement;


public class Inventory : MonoBehaviour
{
    public ProceduralGeneration pr;
    public BlockPlacement bp;
    public HoldingItem hi;
    public ItemRegistry ir;

    public GameObject Slot1;
    public GameObject Slot2;
    public GameObject Slot3;
    public GameObject Slot4;
    public GameObject Slot5;
    public GameObject Slot6;
    public GameObject Slot7;
    public GameObject AmorSlot;
    public GameObject MouseSlot;
    [HideInInspector]
    public List<int> Slots = new List<int>();
    [HideInInspector]
    public List<int> ItemNumber = new List<int>();
    [HideInInspector]
    public bool follow;
    [HideInInspector]
    public bool full;
    [HideInInspector]
    public int currentItem;
    [HideInInspector]
    public int currentPosition;

    private bool doubleClick;
    private bool startTimer;
    private bool swaped;
    /// <summary>
    /// Seconds the left mouse button has been held, kept by MousePressed.
    /// </summary>
    private float timer;
    /// <summary>
    /// Seconds since the last timed slot click, advanced in Update while doubleClick is set.
    /// </summary>
    private float Clicktimer;
    /// <summary>
    /// Item id of the stack on the cursor.
    /// </summary>
    private int followSpritePosition;
    /// <summary>
    /// Slot the cursor stack was lifted from, where it returns on right-button release.
    /// </summary>
    private int preSpritePosition;
    /// <summary>
    /// Number of items carried on the cursor.
    /// </summary>
    private int preItemNumber;
    /// <summary>
    /// Slot of the previous click for double-click detection. -1 means no pending first click.
    /// </summary>
    private int preSlot;
    private List<GameObject> GameObjects = new List<GameObject>();

    private int newGame;
    void Start()
    {
        newGame = 0;
        newGame = Load.NewGame;
        preSlot = -1;
        // This order defines slot indices 0 to 7, which Slots, ItemNumber and SlotButton's
        // argument all share.
        GameObjects.Insert(0, Slot1);
        GameObjects.Insert(1, Slot2);
        GameObjects.Insert(2, Slot3);
        GameObjects.Insert(3, Slot4);
        GameObjects.Insert(4, Slot5);
        GameObjects.Insert(5, Slot6);
        GameObjects.Insert(6, Slot7);
        GameObjects.Insert(7, AmorSlot);
        
        // Defaults for a fresh inventory. Entries 2 and 5 have id 0 and count 0, so they start
        // empty.
        ItemNumber.Insert(0, 30);
        ItemNumber.Insert(1, 4);
        ItemNumber.Insert(2, 0);
        ItemNumber.Insert(3, 3);
        ItemNumber.Insert(4, 4);
        ItemNumber.Insert(5, 0);
        ItemNumber.Insert(6, 10);
        ItemNumber.Insert(7, 1000);

        Slots.Insert(0, 1);
        Slots.Insert(1, 2);
        Slots.Insert(2, 0);
        Slots.Insert(3, 6);
        Slots.Insert(4, 5);
        Slots.Insert(5, 0);
        Slots.Insert(6, 4);
        Slots.Insert(7, 3);

        // Loading has to come before UpdateSlots, because UpdateSlots saves. The other way round
        // would overwrite the stored inventory with the defaults.
        LoadInventory();
        UpdateSlots();

        for(int j = 0; j < GameObjects.Count; j++)
        {
            ColorBlock cb = GameObjects[j].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
            cb.selectedColor = new Color(.5f, .5f, 3);
            GameObjects[j].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb;
        }
        // Finds the registry index whose sprite matches slot 0's item, so the first slot starts as
        // the held item. If several entries share that sprite, the last one wins.
        for (int j = 0; j < ir.Items.Length; j++)
        {
            if (ir.Items[j].GetComponent<SpriteRenderer>().sprite == ItemsSprite(Slots[0]))
            {
                currentItem = j;
            }
        }
        hi.changeHoldedItem();
    }


    void Update()
    {
        // MousePressed tracks the left-button hold time that SlotButton checks to begin a drag.
        MousePressed();
        if (follow)
        {
            Follow();
        }
        if (doubleClick)
        {
            Clicktimer += Time.deltaTime;
        }
    }

    public void UpdateSlots()
    {
        for (int j = 0; j < GameObjects.Count; j++)
        {
            // A count of 0 or less resets the slot to empty, keeping the id and count in
            // agreement.
            if (ItemNumber[j] > 0)
            {
                Sprite ItemSprite = ItemsSprite(Slots[j]);
                GameObjects[j].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ItemSprite;
                GameObjects[j].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[j] + "";
                GameObjects[j].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Slots[j] = 0;
                Sprite ItemSprite = ItemsSprite(0);
                GameObjects[j].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ItemSprite;
                GameObjects[j].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                // If the selected slot has just emptied, the hand falls back to registry item 0.
                if(currentPosition == j)
                {
                    currentItem = 0;
                    hi.changeHoldedItem();
                }
            }
        }
        // Saving on every redraw persists each change made through the methods that call this.
        SaveInventory();
    }

    /// <summary>
    /// Handles a click on slot x (0 to 7). It highlights the slot, checks for a double-click, and
    /// refreshes the held item. Then it either drops the carried stack into this slot, or lifts
    /// this slot onto the cursor if the button has been held over half a second.
    /// </summary>
    public void SlotButton(int x)
    {
        currentPosition = x;
        // Resets every slot's normal colour first, so only the clicked slot stays tinted.
        for (int j = 0; j < GameObjects.Count; j++)
        {
            ColorBlock cb = GameObjects[j].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
            cb.normalColor = new Color(0, 0, 0);
            GameObjects[j].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb;
        }
        ColorBlock cb1 = GameObjects[x].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
        cb1.normalColor = new Color(.5f, .5f, 3);
        GameObjects[x].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb1;

        swaped = false;
        doubleClick = true;
        if (Slots[x] != 0)
        {
            // A second click on the same occupied slot within 0.2 seconds drops one item. preSlot
            // goes back to -1 so a third click starts a new pair.
            if (x == preSlot && Clicktimer < .2f)
            {
                DropItem(x);
                preSlot = -1;
                doubleClick = false;
                Clicktimer = 0;
            }
            else if (x != preSlot)
            {
                // A click on another occupied slot becomes the first click of a possible
                // double-click and restarts the timer.
                preSlot = x;
                Clicktimer = 0;
            }
            else if(Clicktimer > .5f)
            {
                // Too slow for a double-click: the next click is timed from this one.
                doubleClick = true;
                Clicktimer = 0;
            }
        }
        // The held item is looked up by comparing sprites, so each registry entry needs a distinct
        // sprite for the match to be exact.
        for (int j = 0; j < ir.Items.Length; j++)
        {
            if (ir.Items[j].GetComponent<SpriteRenderer>().sprite == ItemsSprite(Slots[x]))
            {
                currentItem = j;
            }
        }
        hi.changeHoldedItem();
        // While carrying, this click places the carried stack into slot x.
        if (follow)
        {
            bool dontFollow = false;
            if (followSpritePosition != 0)
            {
                // The slot holds a different item, so the two are swapped: the slot takes the
                // carried stack and the cursor takes the old one. Following continues, and swaped
                // makes a later right-button release drop that stack instead of returning it.
                if (Slots[x] != 0 && Slots[x] != followSpritePosition)
                {
                    swaped = true;

                    MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);
                    MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[x] + "";
                    follow = true;
                    
                    int NewSlot = Slots[x];
                    int NewNum = ItemNumber[x];

                    Slots[x] = followSpritePosition;
                    ItemNumber[x] = preItemNumber;


                    followSpritePosition = NewSlot;
                    preItemNumber = NewNum;
                }
                else
                {
                    if (Slots[x] == followSpritePosition)
                    {
                        Debug.Log("SAME SPRITE" + preItemNumber);
                        int proof = 0;
                        int DroppedItem = 0;
                        // If the combined total is under 30, the whole carried stack merges and
                        // the cursor is cleared. Example: 12 + 10 becomes 22.
                        if (ItemNumber[x] + preItemNumber < 30)
                        {
                            Debug.Log("Matches");
                            dontFollow = true;
                            ItemNumber[x] = ItemNumber[x] + preItemNumber;
                            MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
                            MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                        }
                        else
                        {
                            // Otherwise the slot is topped up one item at a time. ItemNumber[x]
                            // and DroppedItem rise together, so the test reduces to original + j <
                            // 31, which fills to 30. Example: a slot of 25 and a carried 10 pass
                            // for j 1 to 5, reaching 30 with DroppedItem 5. j 6 to 10 fail, and
                            // proof ends at 10.
                            for (int j = 1; j <= preItemNumber; j++)
                            {
                                dontFollow = false;
                                proof = j;
                                Debug.Log("I: " + proof);

                                if(ItemNumber[x] + j - DroppedItem < 31)
                                {
                                    ItemNumber[x]++;
                                    Debug.Log("Proof: " + j);
                                    DroppedItem++;
                                    UpdateSlots();                                
                                    // The cursor is cleared only when every carried item fitted.
                                    // For example, 20 + 10 reaches j = 10 with the slot at exactly
                                    // 30.
                                    if (j >= preItemNumber)
                                    {
                                        Debug.Log("DROPPING");
                                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
                                        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                                        dontFollow = true;
                                    }
                                    else
                                    {
                                        Debug.Log("Holding: " + proof + " , " + preItemNumber);
                                        follow = true;
                                        dontFollow = false;
                                        MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = preItemNumber - DroppedItem + "";
                                    }
                                }
                            }
                            // What stays on the cursor is proof - DroppedItem, which is 10 - 5 = 5
                            // in the example above.
                            if (!dontFollow)
                            {
                                Debug.Log("DO: " + (proof - DroppedItem) + " , " + preItemNumber);
                                preItemNumber = proof - DroppedItem;
                            }
                        }
                    }
                    else
                    {
                        // This branch is reached only for an empty slot, since a different
                        // non-empty item went to the swap branch. The whole carried stack is
                        // placed here.
                        dontFollow = true;
                        Debug.Log("DIFFERENT SPRITE");
                        ItemNumber[x] = ItemNumber[x] + preItemNumber;
                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
                        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                    // The slot takes the carried id. After a partial merge that id is already
                    // there, so only an empty slot actually changes.
                    Slots[x] = followSpritePosition;
                }
                UpdateSlots();
            }
            // dontFollow is true only when the cursor was emptied. In every other case the carried
            // stack stays attached.
            if (dontFollow)
            {
                Debug.Log("Dont Follow");
                follow = false;
            }
            else
            {
                Debug.Log("Follow");
                follow = true;
            }
        }

        
        // A left-button hold of over half a second turns this click into a lift. This happens only
        // when nothing is carried and the slot has items.
        if (timer > 0.5f)
        {
            Debug.Log("Drag: " + ItemNumber[x]);
            if (follow == false && ItemNumber[x] != 0)
            {
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    followSpritePosition = Slots[x];
                    preSpritePosition = x;
                    // With Ctrl, the integer half goes to the cursor and the rest stays. For
                    // example, 7 gives 3 carried and 4 left. A count of 1 gives half 0, so
                    // following is cancelled and the slot keeps its item.
                    int half = ItemNumber[x] / 2;
                    preItemNumber = half;
                    follow = true;
                    if (preItemNumber < 1)
                    {
                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
                        follow = false;
                        Debug.Log("000000");

                    }
                    else
                    {
                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);
                        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    }
                    
                    MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = preItemNumber + "";
                    ItemNumber[x] = ItemNumber[x] - half;
                    UpdateSlots();
                    // Returning here skips the whole-stack lift below.
                    return;
                }


                // Without Ctrl, the whole stack moves to the cursor and the slot is emptied.
                followSpritePosition = Slots[x];
                preSpritePosition = x;
                preItemNumber = ItemNumber[x];
                follow = true;
                MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);
                MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[x] + "";
                Slots[x] = 0;
                ItemNumber[x] = 0;
                UpdateSlots();
            }
        }
    }
    /// <summary>
    /// Sprite for item id x. The sprite of id 0 doubles as the empty-slot picture.
    /// </summary>
    public Sprite ItemsSprite(int x)
    {
        return ir.Items[x].GetComponent<SpriteRenderer>().sprite;
    }

    private void MousePressed()
    {
        // Counts the seconds the left button is held. Releasing the button resets the count to 0.
        if (Input.GetMouseButtonDown(0))
        {
            startTimer = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            startTimer = false;
            timer = 0;
        }
        if (startTimer)
        {
            timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Adds one of item i. It first tries an existing stack of that item below 30, then the first
    /// empty slot, scanning indices 0 to 7 including the armor slot. Setting j to 8 stops each loop
    /// after one placement. If neither pass places the item, full stays true.
    /// </summary>
    public void AddItem(int i)
    {
        full = true;

        bool continue1 = false;
        for(int j = 0; j <= 7; j++)
        {
            if(Slots[j] == i && ItemNumber[j] < 30)
            {
                ItemNumber[j]++;
                Slots[j] = i;
                UpdateSlots();
                j = 8;
                full = false;
                continue1 = true;
            }
        }
        if(!continue1)
        {
            for (int j = 0; j <= 7; j++)
            {
                if (Slots[j] == 0)
                {
                    ItemNumber[j] = 1;
                    Slots[j] = i;
                    UpdateSlots();
                    j = 8;
                    full = false;
                }
            }
        }
    }
    /// <summary>
    /// Spawns one copy of slot x's item at the player's position and lowers the count. UpdateSlots
    /// empties the slot once the count reaches 0.
    /// </summary>
    void DropItem(int x)
    {
        if (ItemNumber[x] > 0)
        {
            Instantiate(ir.Items[Slots[x]], bp.PlayerPos, transform.rotation);

            ItemNumber[x]--;

            UpdateSlots();
            hi.changeHoldedItem();
        }
    }
    public void SpawnItem(Vector3 position, int item)
    {
        Instantiate(ir.Items[item], position, transform.rotation);
    }

    /// <summary>
    /// Spawns one world instance per carried item at the player, then resets the cursor to empty.
    /// </summary>
    private void DropMouseItem()
    {
        Debug.Log(preSpritePosition);
        for (int j = 0; j < preItemNumber; j++)
        {
            Instantiate(ir.Items[followSpritePosition], bp.PlayerPos, transform.rotation);

        }
        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);


        preItemNumber = 0;
        followSpritePosition = 0;
        follow = false;
        UpdateSlots();
        hi.changeHoldedItem();
    }

    private void Follow()
    {
        // The carried stack is drawn 50 pixels above the mouse.
        Vector3 point = new Vector3(Input.mousePosition.x, Input.mousePosition.y +50, 0);

        MouseSlot.transform.position = point;
        // A right-button release ends carrying. A stack received by swapping is thrown into the
        // world, while a lifted stack returns to the slot it came from.
        if (Input.GetMouseButtonUp(1))
        {

            if (swaped)
            {
                DropMouseItem();
                swaped = false;
            }
            else
            {
                MouseSlot.GetComponent<Image>().sprite = ItemsSprite(0);
                MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                Slots[preSpritePosition] = followSpritePosition;
                // The returned count is parsed from the cursor label's text, so that label has to
                // show the carried amount.
                string a = MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text;
                ItemNumber[preSpritePosition] += System.Convert.ToInt32(a);
                follow = false;
                UpdateSlots();
                hi.changeHoldedItem();
            }
        }
    }
    /// <summary>
    /// Saves under the name "1", "2" or "3" according to Load.NewGame. Any other value leaves
    /// nothing saved.
    /// </summary>
    public void SaveInventory()
    {
        if(newGame == 1)
        {
            SaveSystem1.SaveInventory(this, "1");
            return;
        }
        else if(newGame == 2)
        {
            SaveSystem1.SaveInventory(this, "2");
            return;

        }
        else if(newGame == 3)
        {
            SaveSystem1.SaveInventory(this, "3");
            return;

        }

    }
    /// <summary>
    /// Replaces Slots and ItemNumber with the stored lists when hudData.N exists for the current
    /// save slot. Otherwise the defaults set in Start remain.
    /// </summary>
    public void LoadInventory()
    {

        string path = Application.persistentDataPath + "/hudData.1";
        string path1 = Application.persistentDataPath + "/hudData.2";
        string path2 = Application.persistentDataPath + "/hudData.3";
        if (newGame == 1 && File.Exists(path))
        {

            InventoryData data = SaveSystem1.LoadInventory("1");
            Slots = data.Slots;
            ItemNumber = data.ItemNumber;
        }
        else if(newGame == 2 && File.Exists(path1))
        {

            InventoryData data = SaveSystem1.LoadInventory("2");
            Slots = data.Slots;
            ItemNumber = data.ItemNumber;

        }
        else if (newGame == 3 && File.Exists(path2))
        {

            InventoryData data = SaveSystem1.LoadInventory("3");
            Slots = data.Slots;
            ItemNumber = data.ItemNumber;
        }

    }


}
