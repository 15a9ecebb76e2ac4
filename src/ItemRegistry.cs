/*
 * Holds the item prefabs. An item's id is its index in this array.
 */
using UnityEngine;

public class ItemRegistry : MonoBehaviour
{
    public GameObject[] Items;
}
