/*
 * Makes a dropped item collectable. Pickup is ignored for the first half second; after that,
 * contact with an object tagged Player finds the item's registry index by sprite and adds it to
 * the inventory. The object is destroyed once the inventory accepts it, or when it falls below y =
 * -200.
 */
using UnityEngine;

public class ItemHandler : MonoBehaviour
{
    public Inventory inventory;
    public ItemRegistry ir;
    public GameObject Player;

    private float droppedTimer;
    private bool dropped;
    void Start()
    {
        dropped = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (dropped)
        {
            droppedTimer += Time.deltaTime;
            // After 0.5 seconds dropped turns false for good, so a freshly dropped item isn't
            // picked straight back up.
            if(droppedTimer > 0.5f)
            {
                dropped = false;
            }
        }
        if(transform.position.y < -200)
        {
            Destroy(gameObject);
        }
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player" && dropped == false)
        {
            for (int j = 0; j < ir.Items.Length; j++)
            {
                // Every registry entry sharing this sprite triggers its own AddItem call.
                if (GetComponent<SpriteRenderer>().sprite == ir.Items[j].GetComponent<SpriteRenderer>().sprite)
                {
                    inventory.AddItem(j);
                }
            }
            // full stays true when no slot had room, so the item is left in the world and retried
            // while contact continues.
            if (inventory.full == false)
            {
                Destroy(gameObject);
            }
        }
    }
}
