/*
 * Checks the save-slot rules by driving menus with scripted input through the inherited Run, Play
 * and Hold helpers. It then inspects slot files under the data folder through File, and the UI
 * through Label and Find. Each slot writes its files under its own suffixes, so a test can tell
 * slots apart by file name alone. BackToSlots is the shared route from a running game back to the
 * slot list, used between sessions that fill more than one slot.
 */
using UnityEngine;
using Xunit;

// The save slots: each slot's files, rename, delete, and what is restored on return.
public class SaveRuleTests : GameTest
{
    /// <summary>
    /// Each one-frame wait follows a click that changes menu or scene, so the next click is issued
    /// after that change.
    /// </summary>
    static void BackToSlots() => Run("click Pause", "click MainMenu", "frames 1", "click Start", "frames 1");

    [Fact]
    public void DeletingOneSlotRemovesOnlyItsFilesAndFolders()
    {
        Play(1, "One");
        Run("frames 70");
        BackToSlots();
        Run("click Game2", "type NameInput Two", "click Play", "frames 150");
        BackToSlots();
        // Both slots must have written files before the delete, or the absence checks that follow
        // would pass without proving anything.
        Assert.True(System.IO.File.Exists(File("player.data51")));
        Assert.NotEmpty(Directory.GetFiles(File("mapData2")));

        Run("click Settings2", "click Delete", "frames 15");
        // Every kind of file slot 2 wrote must be gone, while its folders are only emptied:
        // GetFiles throws on a missing directory, so the Empty checks also require the folders to
        // still exist.
        foreach (var name in new[] { "player.data51", "hudData.2", "sunData.data22" })
            Assert.False(System.IO.File.Exists(File(name)), name);
        Assert.Empty(Directory.GetFiles(File("mapData2")));
        Assert.Empty(Directory.GetFiles(File("seedData2")));
        // Slot 1's files, including its seed save, must survive the deletion of slot 2.
        foreach (var name in new[] { "player.data50", "hudData.1", "sunData.data21", "seedData1/100000.SAVE" })
            Assert.True(System.IO.File.Exists(File(name)), name);
        Assert.NotEmpty(Directory.GetFiles(File("mapData1")));
        // The cleared slot shows the default label again, while the other slot keeps its name.
        Assert.Equal("New Game", Label("Game2"));
        Assert.Equal("One", Label("Game1"));
        Assert.False(Find("SaveSetting").activeSelf);
        // Deleting slot 3, which was never played, must not fail, and its seed folder is expected
        // to exist afterwards.
        Run("click Settings3", "click Delete", "frames 15");
        Assert.True(Directory.Exists(File("seedData3")));
        Run("click Back");
        Assert.Equal(0, Engine.CurrentScene);
    }

    /// <summary>
    /// A serializable type that is not player data, written where slot 1's player file is looked
    /// for.
    /// </summary>
    [Serializable]
    class Note { public string text = "not a save"; }

    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefused()
    {
        // CreateDirectory does nothing if the folder already exists, so this only ensures there is
        // somewhere to write in a fresh run.
        Directory.CreateDirectory(Data);
        using (var stream = System.IO.File.Create(File("player.data50")))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new Note());
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SaveSystem1.LoadPlayer1());
    }

    [Fact]
    public void RenameChangesTheNameAndKeepsTheSlot()
    {
        Play(1, "One");
        Run("frames 70");
        BackToSlots();
        // Rename reuses the name input and the Play button of a new game, but must change only the
        // name.
        Run("click Game1", "click Rename", "type NameInput Renamed", "click Play");
        // The first Play after a rename stays in scene 2, and only the second one below reaches
        // scene 3.
        Assert.Equal(2, Engine.CurrentScene);
        Assert.Equal("Renamed", Label("Game1"));
        // The new name must also be stored in the selection data, not only shown on the button.
        Assert.Equal("Renamed", SaveSystem1.LoadGameSelection().GameText1);
        Assert.True(System.IO.File.Exists(File("player.data50")));

        Run("click Play", "frames 1");
        Assert.Equal(3, Engine.CurrentScene);
        Assert.Equal(1, Load.NewGame);
    }

    [Fact]
    public void EachSlotSavesUnderItsOwnNamesAndRestoresPlayerAndCamera()
    {
        Play(3, "Three");
        // Walking right moves the player away from the spawn point, so a correct restore can be
        // told apart from a fresh start.
        Hold("D", 40);
        Run("frames 70");
        var saved = Find("Player").transform.position;
        foreach (var name in new[] { "player.data52", "hudData.3", "sunData.data23", "seedData3/100000.SAVE" })
            Assert.True(System.IO.File.Exists(File(name)), name);
        // Slot 3's session must not create slot 1's files.
        Assert.False(System.IO.File.Exists(File("player.data50")));
        Assert.False(System.IO.File.Exists(File("hudData.1")));

        BackToSlots();
        Run("click Game3", "click Play", "frames 1");
        // The player is compared to two decimal places and the camera to one, on both axes, since
        // the camera is expected to return to the player's saved spot.
        Assert.Equal(saved.x, Find("Player").transform.position.x, 2);
        Assert.Equal(saved.x, Camera.main.transform.position.x, 1);
        Assert.Equal(saved.y, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void EditorColoursEveryPartLiveAndBackWithoutSavingRestoresTheLook()
    {
        Run("click EditCharacter", "click SelectAll1", "type Hex #00FF00", "frames 1");
        Assert.All(Find("Player").transform.Cast<Transform>(), t => Assert.Equal("#00FF00", t.GetComponent<SpriteRenderer>().color.ToString()));
        Run("click EditorBack");
        // Leaving the editor without saving must put every part back to white and write no look
        // file.
        Assert.All(Find("Player").transform.Cast<Transform>(), t => Assert.Equal("#FFFFFF", t.GetComponent<SpriteRenderer>().color.ToString()));
        Assert.False(System.IO.File.Exists(File("playerLookData.4")));
    }

    [Fact]
    public void ASlotsSavedLookDressesThePlayerInTheGame()
    {
        // Names slot 1, colours only one leg part through Legs and EditLegs2, saves the look, and
        // backs out three times to the save menu.
        Run("click Start", "frames 1", "click Game1", "type NameInput Ada", "click EditCharacter", "click Legs", "click EditLegs2",
            "type Hex #0000FF", "click SaveLook", "click EditorBack", "click EditorBack", "click EditorBack");
        Assert.True(Find("SaveMenu").activeSelf);
        Run("click Play", "frames 2");
        Assert.Equal(3, Engine.CurrentScene);
        Assert.Equal("#0000FF", GameObject.Find("Player/LeftFoot").GetComponent<SpriteRenderer>().color.ToString());
        // Only the chosen part takes the colour; the neighbouring leg part stays white.
        Assert.Equal("#FFFFFF", GameObject.Find("Player/LeftLeg").GetComponent<SpriteRenderer>().color.ToString());
    }
}
