/*
 * Each test begins in slot 1's running game with the pointer set to one screen pixel. It then
 * drives the inventory with mouse buttons, Ctrl, slot clicks and frame runs, and checks four
 * things: the slots' item ids and counts, the text of the carried count, whether the stack follows
 * the pointer, and how many pickups of an item lie in the world.
 */
using TMPro;
using UnityEngine;
using Xunit;

// The inventory's rules: a hold of over half a second on a slot picks its stack up (half with Ctrl),
// a click puts it down, merges it or swaps it, the right button's release ends the drag.
public class InventoryRuleTests : GameTest
{
    static Inventory inventory => Find<Inventory>();
    static string Carried => Find("MouseCount").GetComponent<TMP_Text>().text;
    /// <summary>
    /// Counts live item pickups by sprite name, which is how the tests tell dropped dirt from
    /// dropped stone.
    /// </summary>
    static int Dropped(string item) => Engine.Live().Count(g => g.GetComponent<ItemHandler>() != null && g.GetComponent<SpriteRenderer>().sprite.name == item);

    public InventoryRuleTests()
    {
        Play(1);
        Run("mouse 480 535");
    }

    [Fact]
    public void CtrlSplitsAStackThenAClickPutsItDownAndAnotherMergesIt()
    {
        // A 40-frame hold before clicking Slot1 serves as the long press, and Ctrl makes it take
        // half. Slot1's 30 splits into 15 left in the slot and 15 carried.
        Run("hold LeftControl", "mousedown 0", "frames 40", "click Slot1", "mouseup 0", "release LeftControl", "frames 1");
        Assert.Equal(15, inventory.ItemNumber[0]);
        Assert.Equal("15", Carried);
        Run("click Slot3");
        Assert.Equal(1, inventory.Slots[2]);
        Assert.Equal(15, inventory.ItemNumber[2]);
        Assert.False(inventory.follow);

        // A long press on Slot3 lifts all 15 and empties it to item 0, and clicking Slot1 merges
        // them back: 15 + 15 = 30.
        Run("mousedown 0", "frames 40", "click Slot3", "mouseup 0", "frames 1", "click Slot1");
        Assert.Equal(30, inventory.ItemNumber[0]);
        Assert.Equal(0, inventory.Slots[2]);

        Run("mousedown 0", "frames 40", "click Slot4", "mouseup 0", "frames 1");
        Assert.Equal(0, inventory.Slots[3]);
        // This right release returns the lifted stack to Slot4 (item 6, count 3) instead of
        // dropping it.
        Run("mousedown 1", "mouseup 1", "frames 1");
        Assert.Equal(6, inventory.Slots[3]);
        Assert.Equal(3, inventory.ItemNumber[3]);
        Assert.False(inventory.follow);

        Run("hold LeftControl", "mousedown 0", "frames 40", "click Slot1", "mouseup 0", "release LeftControl", "frames 1");
        // The 15 carried after the split also go back, so Slot1 is whole at 30 again.
        Run("mousedown 1", "mouseup 1", "frames 1");
        Assert.Equal(30, inventory.ItemNumber[0]);
    }

    [Fact]
    public void ADifferentStackIsSwappedAndTheRightReleaseDropsWhatIsCarried()
    {
        // Slot1's 30 dirt (item 1) land on Slot2's stone, which is swapped out: Slot2 now holds 30
        // dirt and the 4 stones stay carried.
        Run("mousedown 0", "frames 40", "click Slot1", "mouseup 0", "frames 1", "click Slot2");
        Assert.Equal(1, inventory.Slots[1]);
        Assert.Equal(30, inventory.ItemNumber[1]);
        Assert.Equal("4", Carried);
        Assert.True(inventory.follow);

        // One dirt spawned at the player is picked up into the emptied first slot, giving it a
        // count of 1.
        inventory.SpawnItem(Find("Player").transform.position, 1);
        Run("frames 60");
        Assert.Equal(1, inventory.ItemNumber[0]);

        // Releasing the right button drops the 4 carried stones as 4 separate pickups, and the
        // first slot keeps its 1.
        Run("mousedown 1", "mouseup 1", "frames 1");
        Assert.Equal(4, Dropped("stone"));
        Assert.Equal(1, inventory.ItemNumber[0]);
        Assert.False(inventory.follow);
    }

    [Fact]
    public void ADoubleClickDropsOneAndPickedUpItemsStackToThirtyThenTakeAnEmptySlot()
    {
        // Clicks 40 frames apart are not a double click, so Slot2 keeps its 4.
        Run("click Slot2", "frames 40", "click Slot2", "frames 40", "click Slot2");
        Assert.Equal(4, inventory.ItemNumber[1]);
        // Two clicks with no frame between them drop one dirt, 30 to 29. The player takes it back
        // within 60 frames.
        Run("click Slot1", "click Slot1");
        Assert.Equal(29, inventory.ItemNumber[0]);
        Assert.Equal(1, Dropped("dirt"));
        Run("frames 60");
        Assert.Equal(0, Dropped("dirt"));
        Assert.Equal(30, inventory.ItemNumber[0]);

        // A 31st dirt does not fit the full stack of 30, so it goes to the first empty slot, the
        // third (index 2).
        inventory.SpawnItem(Find("Player").transform.position, 1);
        Run("frames 60");
        Assert.Equal(30, inventory.ItemNumber[0]);
        Assert.Equal(1, inventory.Slots[2]);
        Assert.Equal(1, inventory.ItemNumber[2]);
    }
}
