/*
 * Turns mouse or touch input into tilemap edits each frame. With item 1 or 2 held, it places dirt
 * or stone into an empty cell that touches another tile. With item 3 held, it clears a dirt or
 * stone cell after a short hold and spawns the matching entry of ir.Items. Items 5 and 6 only
 * start animations on pa. Screen points become world cells, which are then shifted by
 * pr.MapPosition into tilemap cells. Nothing runs while PlayMenu is set or inventory.follow is
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using System;

public class BlockPlacement : MonoBehaviour
{
    public ProceduralGeneration pr;
    public PlayerMovement pm;
    public Inventory inventory;
    public PauseMenu psm;
    public HoldingItem hi;
    public ItemRegistry ir;
    public PlayerAnims pa;
    public Tilemap Map;
    public RuleTile dirt;
    public RuleTile stone;
    public GameObject Dirt;
    public GameObject Stone;
    public bool PC;
    public bool PlayMenu;

    /// <summary>
    /// Index 0 holds dirt and index 1 holds stone. The item id minus one selects the tile to place,
    /// and a mined tile's index plus one selects what spawns, so this order must match ir.Items.
    /// </summary>
    List<RuleTile> Blocks = new List<RuleTile>();
    [HideInInspector] public Vector3 PlayerPos;

    /// <summary>
    /// Counts frames of continuous mining, not seconds, and so sets how many frames item 3 must be
    /// held on a block.
    /// </summary>
    private float timer;

    void Start()
    {
        Blocks.Insert(0, dirt);
        Blocks.Insert(1, stone);
    }

    void Update()
    {
        PlayerPos = gameObject.transform.position;
        // A reference point one unit below the object's position, used for the too-close and reach
        // distance checks.
        PlayerPos.y -= 1;

        if (!PlayMenu && !inventory.follow)
        {
            blockPlacement();
        }
    }

    public void blockPlacement()
    {
        // With PC set, input is read only when no touch is present; without it, only the first
        // touch is read.
        if (PC)
        {
            if (Input.touchCount < 1)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Placement needs the button held, item 1 or 2 with a slot count above zero, no
                // pause, and a cursor more than 2 units from PlayerPos. Holding the button places
                // again on every frame these conditions hold.
                if (Input.GetMouseButton(0) && inventory.currentItem < 3 && inventory.currentItem > 0 && inventory.ItemNumber[inventory.currentPosition] > 0 && !psm.IsPaused && Vector2.Distance(mousePos, PlayerPos) > 2)
                {
                    mousePos.z = 0;

                    // Example: a cursor at (5.7, -2.3) with MapPosition (-10, 0) floors to (5, -3)
                    // and maps to tilemap cell (15, -3).
                    int x = (int)Math.Floor(mousePos.x);
                    int y = (int)Math.Floor(mousePos.y);
                    int z = 0;

                    int Tilemap_x_modifier = Convert.ToInt32(pr.MapPosition.x);
                    int Tilemap_y_modifier = Convert.ToInt32(pr.MapPosition.y);

                    Vector3Int TileLocation = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier, z);
                    Vector3Int TileLocationR = new Vector3Int(x - Tilemap_x_modifier+1, y - Tilemap_y_modifier, z);
                    Vector3Int TileLocationL = new Vector3Int(x - Tilemap_x_modifier-1, y - Tilemap_y_modifier, z);
                    Vector3Int TileLocationU = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier+1, z);
                    Vector3Int TileLocationD = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier-1, z);

                    // Only empty cells are filled, and only when a right, left, up or down
                    // neighbour exists, so blocks can't float. The else-if chain limits this to
                    // one placement per frame.
                    if (Map.GetTile(TileLocation) == null)
                    {
                        if (Map.GetTile(TileLocationR) != null)
                        {
                            Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                            inventory.ItemNumber[inventory.currentPosition] -= 1;
                            inventory.UpdateSlots();
                        }
                        else if (Map.GetTile(TileLocationL) != null)
                        {
                            Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                            inventory.ItemNumber[inventory.currentPosition] -= 1;
                            inventory.UpdateSlots();
                        }
                        else if (Map.GetTile(TileLocationU) != null)
                        {
                            Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                            inventory.ItemNumber[inventory.currentPosition] -= 1;
                            inventory.UpdateSlots();
                        }
                        else if (Map.GetTile(TileLocationD) != null)
                        {
                            Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                            inventory.ItemNumber[inventory.currentPosition] -= 1;
                            inventory.UpdateSlots();
                        }
                    }
                }

                // Item ids 3 and above take this branch, but only 3, 5 and 6 act; any other id
                // does nothing while held.
                if (Input.GetMouseButton(0) && inventory.currentItem >= 3 && !psm.IsPaused)
                {
                    if (inventory.currentItem == 3)
                    {
                        mousePos.z = 0;

                        int x = (int)Math.Floor(mousePos.x);
                        int y = (int)Math.Floor(mousePos.y);
                        int z = 0;

                        int Tilemap_x_modifier = Convert.ToInt32(pr.MapPosition.x);
                        int Tilemap_y_modifier = Convert.ToInt32(pr.MapPosition.y);

                        Vector3Int tileLocation = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier, z);
                        // Stays true when the cell holds neither dirt nor stone, and in that case
                        // the mining counter is reset below.
                        bool canDestroy = true;
                        for (int i = 0; i < Blocks.Count; i++)
                        {
                            if (Map.GetTile(tileLocation) == Blocks[i])
                            {
                                canDestroy = false;
                                if (!pa.block)
                                {
                                    pa.PickAxeAnim();
                                    // The counter runs 0, 1, 2 while held. On the frame it reaches
                                    // 2 the block is cleared, and setting -1 before the increment
                                    // restarts it at 0, so each block takes three frames.
                                    if (timer > 1)
                                    {
                                        // The object spawns at the cursor point, and the count of
                                        // the currently selected slot drops by one.
                                        Instantiate(ir.Items[i + 1], mousePos, transform.rotation);
                                        inventory.ItemNumber[inventory.currentPosition] -= 1;
                                        inventory.UpdateSlots();
                                        Map.SetTile(tileLocation, null);
                                        timer = -1;
                                    }
                                    timer++;
                                }
                            }
                        }
                        if (canDestroy)
                        {
                            timer = 0;
                        }
                    }
                    else if (inventory.currentItem == 5)
                    {
                        if (!pa.tree)
                        {
                            pa.AxeAnim();
                        }
                    }
                    else if (inventory.currentItem == 6 && !pa.sword)
                    {
                        pa.SwordAnim();
                    }
                }
                else
                {
                    // Releasing the button, or holding an item below 3, resets mining progress.
                    timer = 0;
                }
            }
        }
        else if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);

            // Touch placement uses the same checks as the mouse path plus an upper reach of 100
            // units from PlayerPos; any touch counts as a press.
            if (inventory.currentItem < 3 && inventory.currentItem > 0 && inventory.ItemNumber[inventory.currentPosition] > 0 && !psm.IsPaused && Vector2.Distance(touchPos, PlayerPos) < 100 && Vector2.Distance(touchPos, PlayerPos) > 2)
            {
                touchPos.z = 0;

                int x = (int)Math.Floor(touchPos.x);
                int y = (int)Math.Floor(touchPos.y);
                int z = 0;

                int Tilemap_x_modifier = Convert.ToInt32(pr.MapPosition.x);
                int Tilemap_y_modifier = Convert.ToInt32(pr.MapPosition.y);

                Vector3Int TileLocation = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier, z);
                Vector3Int TileLocationR = new Vector3Int(x - Tilemap_x_modifier+1, y - Tilemap_y_modifier, z);
                Vector3Int TileLocationL = new Vector3Int(x - Tilemap_x_modifier-1, y - Tilemap_y_modifier, z);
                Vector3Int TileLocationU = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier+1, z);
                Vector3Int TileLocationD = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier-1, z);

                if (Map.GetTile(TileLocation) == null)
                {
                    if (Map.GetTile(TileLocationR) != null)
                    {
                        Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                        inventory.ItemNumber[inventory.currentPosition] -= 1;
                        inventory.UpdateSlots();
                    }
                    else if (Map.GetTile(TileLocationL) != null)
                    {
                        Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                        inventory.ItemNumber[inventory.currentPosition] -= 1;
                        inventory.UpdateSlots();
                    }
                    else if (Map.GetTile(TileLocationU) != null)
                    {
                        Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                        inventory.ItemNumber[inventory.currentPosition] -= 1;
                        inventory.UpdateSlots();
                    }
                    else if (Map.GetTile(TileLocationD) != null)
                    {
                        Map.SetTile(TileLocation, Blocks[inventory.currentItem - 1]);
                        inventory.ItemNumber[inventory.currentPosition] -= 1;
                        inventory.UpdateSlots();
                    }
                }
            }

            // Touch tools work only within 10 units of PlayerPos and only for items 3 and 5.
            if (!psm.IsPaused && Vector2.Distance(touchPos, PlayerPos) < 10)
            {
                if (inventory.currentItem == 3)
                {
                    if (!pa.block)
                    {
                        pa.PickAxeAnim();
                        // Here the counter is set to 0 and then incremented to 1, so the first
                        // break takes three frames and later ones take two while touching. The
                        // cell is cleared even when it holds neither dirt nor stone, and nothing
                        // spawns in that case.
                        if (timer > 1)
                        {
                            touchPos.z = 0;

                            int x = (int)Math.Floor(touchPos.x);
                            int y = (int)Math.Floor(touchPos.y);
                            int z = 0;

                            int Tilemap_x_modifier = Convert.ToInt32(pr.MapPosition.x);
                            int Tilemap_y_modifier = Convert.ToInt32(pr.MapPosition.y);

                            Vector3Int TileLocation = new Vector3Int(x - Tilemap_x_modifier, y - Tilemap_y_modifier, z);
                            for (int i = 0; i < Blocks.Count; i++)
                            {
                                if (Map.GetTile(TileLocation) == Blocks[i])
                                {
                                    Instantiate(ir.Items[i + 1], touchPos, transform.rotation);
                                    inventory.ItemNumber[inventory.currentPosition] -= 1;
                                    inventory.UpdateSlots();
                                }
                            }
                            Map.SetTile(TileLocation, null);
                            timer = 0;
                        }
                        timer++;
                    }
                }
                else if (inventory.currentItem == 5)
                {
                    if (!pa.tree)
                    {
                        pa.AxeAnim();
                    }
                }
            }
        }
    }
}
