/*
 * Shows the held model that matches the inventory's selection. changeHoldedItem hides every entry
 * of HoldingItems and activates the one at Inventory.currentItem, so the list order must follow
 * the item registry. Item 3 is scaled to half size and the others to a quarter.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoldingItem : MonoBehaviour
{
    public Inventory i;
    public ItemRegistry ir;
    public List<GameObject> HoldingItems = new List<GameObject>();
    void Start()
    {
        if (i.currentItem == 3)
        {
            transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        else
        {
            transform.localScale = new Vector3(0.25f, 0.25f, 1f);
        }
    }
    private void clearItems()
    {
        for(int j = 0; j < HoldingItems.Count; j++)
        {
            HoldingItems[j].SetActive(false);
        }
    }
    public void changeHoldedItem()
    {
        clearItems();
        HoldingItems[i.currentItem].SetActive(true);
        transform.localScale = i.currentItem == 3 ? new Vector3(0.5f, 0.5f, 1f) : new Vector3(0.25f, 0.25f, 1f);

    }
}
