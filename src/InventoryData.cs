/*
 * Serializable holder for the inventory's item-id and count lists. It stores the Inventory's own
 * list references rather than copies.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventoryData
{
    public List<int> Slots = new List<int>();
    public List<int> ItemNumber = new List<int>();
    public InventoryData (Inventory inventory)
    {
        Slots = inventory.Slots;
        ItemNumber = inventory.ItemNumber;
    }
}
