/*
 * Each test starts from GameTest's fresh launch and moves between scenes by clicking named
 * objects: Start gives scene 2, Menu gives 0, and Play gives 3. It then checks live objects and
 * components, files in the test's data folder, and values read back through SaveSystem1. Some
 * tests set state directly, such as the sun's time counter or the player's or camera's position,
 * and then run frames to watch the game respond. Reload checks go through the pause menu, back to
 * Start, and Game1 and Play again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

// One test for each job of the game, driven through the start's commands.
public class JobTests : GameTest
{
    [Fact]
    public void MenuNavigationSwapsScenesAndQuitEndsTheProgram()
    {
        Run("click Start", "frames 1");
        Assert.Equal(2, Engine.CurrentScene);
        // One frame after the click, the start scene's objects are gone.
        Assert.DoesNotContain(Engine.Live(), g => g.name == "Start");
        Assert.Equal("New Game", Label("Game1"));
        Run("click Menu", "frames 1");
        Assert.Equal(0, Engine.CurrentScene);
        Run("click Quit");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void MenuWorldLoadsChunksAroundTheCameraAndSavesNothing()
    {
        // With no Play, this is the menu scene's world. After 120 frames, more than 4 chunks exist
        // under ChunkRoot and at least one has a tile at its local origin.
        Run("frames 120");
        var root = GameObject.FindGameObjectWithTag("ChunkRoot").transform;
        Assert.True(root.childCount > 4);
        Assert.Contains(root.Cast<Transform>(), t => t.GetComponent<Chunk>().chunk.GetTile(new Vector3Int(0, 0, 0)) != null);
        // After the camera jumps to x 500, chunks left of 400 are unloaded and some right of 450
        // are loaded. The distinct-position count shows no chunk is loaded twice.
        Camera.main.transform.position = new Vector3(500, 0, -10);
        Run("frames 60");
        Assert.DoesNotContain(root.Cast<Transform>(), t => t.position.x < 400);
        Assert.Contains(root.Cast<Transform>(), t => t.position.x > 450);
        Assert.Equal(root.childCount, root.Cast<Transform>().Select(t => t.position).Distinct().Count());
        // The menu world writes no file at all into the data folder.
        Assert.Empty(Directory.GetFiles(Data, "*", SearchOption.AllDirectories));
    }

    [Fact]
    public void DayAndNightDimTheLightGrowTheTorchesShowTheStarsAndKeepTheSunsTime()
    {
        Play(1);
        var sm = Find<SunMovement>();
        var light = Find("GlobalLight").GetComponent<Light2D>();
        var torch = Find("Torch").GetComponent<Light2D>();
        var sky = Find("Sky1");
        Assert.NotEmpty(sky.GetComponent<Tilemap>().Cells);
        // The star tilemap Sky1 holds tiles but starts hidden.
        Assert.False(sky.GetComponent<TilemapRenderer>().enabled);

        // Moving the sun's counter to 2.9 brings on night within 60 frames: global light falls
        // below 0.95, the torch's outer radius passes 2 and the stars show. At 6 the light rises
        // again, and at 0.1 the stars hide within 2 frames.
        sm.timeCounter = 2.9f;
        Run("frames 60");
        Assert.True(light.intensity < 0.95f);
        Assert.True(torch.pointLightOuterRadius > 2);
        Assert.True(sky.GetComponent<TilemapRenderer>().enabled);

        sm.timeCounter = 6f;
        float dusk = light.intensity;
        Run("frames 30");
        Assert.True(light.intensity > dusk);
        sm.timeCounter = 0.1f;
        Run("frames 2");
        Assert.False(sky.GetComponent<TilemapRenderer>().enabled);

        Run("frames 70");
        // After 70 more frames, the sun time saved for slot 1 is read. The reloaded counter must
        // lie in the range from saved to saved + 0.1.
        float saved = SaveSystem1.LoadSunData("1").timeCounter;
        Run("click Pause", "click MainMenu", "frames 1", "click Start", "frames 1", "click Game1", "click Play", "frames 2");
        Assert.True(Find<SunMovement>().timeCounter >= saved);
        Assert.True(Find<SunMovement>().timeCounter < saved + 0.1f);
    }

    [Fact]
    public void CharacterEditorColoursAPartSavesTheLookAndCopiesItToASlot()
    {
        // The editor shows the head as #A0A0A0, and typing a hex value recolours it at once.
        Run("click EditCharacter", "click HeadParts", "click EditHead0", "frames 1");
        Assert.Equal("#A0A0A0", GameObject.Find("Player/Head").GetComponent<SpriteRenderer>().color.ToString());
        Run("type Hex #FF0000", "frames 1");
        Assert.Equal("#FF0000", GameObject.Find("Player/Head").GetComponent<SpriteRenderer>().color.ToString());
        Run("click SaveLook");
        Assert.True(System.IO.File.Exists(File("playerLookData.4")));

        // After the saved look and the trip back to the menu scene, the menu's player wears red.
        // Copying the look to slot 1 stores the colour without its '#'.
        Run("click EditorBack", "click EditorBack", "click EditorBack", "click Start", "frames 1", "click Menu", "frames 2");
        Assert.Equal("#FF0000", GameObject.Find("Player/Head").GetComponent<SpriteRenderer>().color.ToString());
        Run("click Start", "frames 1", "click NewCharacter1");
        Assert.Equal("FF0000", SaveSystem1.LoadPlayerLook("1").colors[0]);
    }

    [Fact]
    public void SaveSlotNeedsANameAndThenStartsTheGame()
    {
        Run("click Start", "frames 1", "click Game2", "click Play");
        var placeholder = Find("Placeholder").GetComponent<TMP_Text>();
        // Play with an empty name flashes the placeholder red for under 15 frames, then turns it
        // grey, and the scene stays 2.
        Assert.Equal("#FF0000", placeholder.color.ToString());
        Run("frames 15");
        Assert.Equal("#808080", placeholder.color.ToString());
        Assert.Equal(2, Engine.CurrentScene);

        Run("type NameInput Hello", "click Play", "frames 1");
        Assert.Equal(3, Engine.CurrentScene);
        // Naming the slot starts the game with Load.NewGame set to 2, and the name is saved as
        // GameText2.
        Assert.Equal(2, Load.NewGame);
        Assert.Equal("Hello", SaveSystem1.LoadGameSelection().GameText2);
    }

    [Fact]
    public void GameWorldFillsTheMapAndKeepsTheSlotsSeed()
    {
        Play(1);
        var pr = Find<ProceduralGeneration>();
        var cells = pr.Map.Cells.Select(c => pr.Map.GetTile(c)).ToList();
        // The generated map contains both dirt and stone, sits at MapPosition, and has written
        // files under mapData1.
        Assert.Contains(pr.dirt, cells);
        Assert.Contains(pr.stone, cells);
        Assert.Equal(pr.MapPosition, pr.Map.transform.position);
        Assert.NotEmpty(Directory.GetFiles(File("mapData1")));

        int seed = Find<Generation>().seed;
        Run("click Pause", "click MainMenu", "frames 1", "click Start", "frames 1", "click Game1", "click Play", "frames 2");
        // Reloading slot 1 must reuse its seed, not draw a new one.
        Assert.Equal(seed, Find<Generation>().seed);
    }

    [Fact]
    public void PlayerWalksRunsWithSprintAndJumps()
    {
        Play(1);
        var player = Find("Player");
        var anim = player.GetComponent<Animator>();
        float x = player.transform.position.x;
        Run("hold D", "frames 30");
        // Holding D for 30 frames sets Walk and moves the player more than 1 unit.
        Assert.True(anim.GetBool("Walk"));
        float walked = player.transform.position.x - x;
        Assert.True(walked > 1);

        // Sprint's button greys to #808080, and the same 30 frames then cover over 1.5 times the
        // walked distance.
        Run("click Sprint");
        Assert.Equal("#808080", Normal("Sprint").ToString());
        x = player.transform.position.x;
        Run("frames 30", "release D");
        Assert.True(anim.GetBool("Run"));
        Assert.True(player.transform.position.x - x > walked * 1.5f);

        var pm = player.GetComponent<PlayerMovement>();
        // Waits up to 120 frames for the player to stand grounded with zero vertical speed, so the
        // jump is measured from rest.
        for (int i = 0; i < 120 && !(pm.isGrounded && pm.GetComponent<Rigidbody2D>().velocity.y == 0); i++) Run("frames 1");
        float ground = player.transform.position.y;
        // Space must lift the player over 1 unit within 20 frames, and Jump must clear within 90
        // more.
        Run("press Space", "frames 20");
        Assert.True(player.transform.position.y > ground + 1);
        Assert.True(anim.GetBool("Jump"));
        Run("frames 90");
        Assert.False(anim.GetBool("Jump"));
    }

    [Fact]
    public void CameraEasesAfterThePlayerAndBackgroundsWrap()
    {
        Play(1);
        var cam = Camera.main.transform;
        var player = Find("Player").transform;
        // After one frame the camera is between its old spot and x 300, so it eases rather than
        // jumps, and 120 frames bring it within 1 unit.
        player.position = new Vector3(300, 40, 0);
        Run("frames 1");
        float gap = 300 - cam.position.x;
        Assert.True(gap > 0 && gap < 300);
        Run("frames 120");
        Assert.True(Math.Abs(cam.position.x - 300) < 1);
        BackgroundsCoverTheView();
        player.position = new Vector3(-300, 40, 0);
        Run("frames 240");
        BackgroundsCoverTheView();

        // For each whole world x across the view, some parallax tilemap has a tile in row 0 at
        // that column, measured from its floored position. Some parallax sprite must also have
        // half its width reaching x.
        void BackgroundsCoverTheView()
        {
            var low = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
            var high = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            var layers = Engine.Live().Select(g => g.GetComponent<Parallax>()).Where(p => p != null).ToList();
            for (int x = (int)Math.Floor(low.x); x < high.x; x++)
            {
                Assert.Contains(layers, p => p.GetComponent<Tilemap>()?.GetTile(new Vector3Int(x - (int)Math.Floor(p.transform.position.x), 0, 0)) != null);
                Assert.Contains(layers, p => p.GetComponent<SpriteRenderer>() is SpriteRenderer r && Math.Abs(p.transform.position.x - x) <= r.bounds.size.x / 2);
            }
        }
    }

    [Fact]
    public void BuildingPlacesDirtBesideTheGroundAndMiningDropsIt()
    {
        Play(1);
        var pr = Find<ProceduralGeneration>();
        var inventory = Find<Inventory>();
        // Targets the column 5 right of the player. Pixel(x + 0.5, top + 1.5) is the centre of the
        // empty cell just above the surface there.
        int x = (int)Find("Player").transform.position.x + 5;
        int top = Top(pr, x);
        Run("click Slot1", "mouse " + Pixel(x + 0.5f, top + 1.5f), "mousedown 0", "frames 1", "mouseup 0", "frames 1");
        Assert.Equal(pr.dirt, pr.Map.GetTile(Cell(pr, x, top + 1)));
        Assert.Equal(29, inventory.ItemNumber[0]);

        // Slot 8's tool, held for 120 frames, clears that cell and leaves a dirt pickup in the
        // world.
        Run("click Slot8", "mousedown 0", "frames 120", "mouseup 0", "frames 1");
        Assert.Null(pr.Map.GetTile(Cell(pr, x, top + 1)));
        Assert.Contains(Engine.Live(), g => g.GetComponent<ItemHandler>() != null && g.GetComponent<SpriteRenderer>().sprite.name == "dirt");

        // Slot 5 sets the Axe animation and slot 4 sets Sword.
        Run("click Slot5", "mousedown 0", "frames 1", "mouseup 0");
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("Axe"));
        Run("click Slot4", "mousedown 0", "frames 1", "mouseup 0");
        Assert.True(Find("Player").GetComponent<Animator>().GetBool("Sword"));
    }

    [Fact]
    public void InventorySelectsASlotAndKeepsItsContents()
    {
        Play(1);
        var inventory = Find<Inventory>();
        Run("click Slot2");
        Assert.Equal(2, inventory.currentItem);
        // The selected slot turns #8080FF and the held sprite switches to stone. Slot 8's held
        // item is drawn at scale 0.5 and slot 2's at 0.25.
        Assert.Equal("#8080FF", Normal("Slot2").ToString());
        Assert.True(Find("Holding_stone").activeSelf);
        Assert.False(Find("Holding_dirt").activeSelf);
        Run("click Slot8");
        Assert.Equal(0.5f, Find<HoldingItem>().transform.localScale.x);
        Run("click Slot2");
        Assert.Equal(0.25f, Find<HoldingItem>().transform.localScale.x);

        // Moving slot 1's 30 dirt to the empty third slot gives the ids 0, 2, 1. The save already
        // has it before the reload restores the count.
        Run("mousedown 0", "frames 40", "click Slot1", "mouseup 0", "frames 1", "click Slot3");
        Assert.Equal(new[] { 0, 2, 1 }, inventory.Slots.Take(3));
        Assert.Equal(30, inventory.ItemNumber[2]);
        Assert.Equal(1, SaveSystem1.LoadInventory("1").Slots[2]);
        Run("click Pause", "click MainMenu", "frames 1", "click Start", "frames 1", "click Game1", "click Play", "frames 2");
        Assert.Equal(30, Find<Inventory>().ItemNumber[2]);
    }

    [Fact]
    public void FourAxeHitsFellATree()
    {
        Play(1);
        // The first tree standing right of x 1.
        var tree = Engine.Live().First(g => g.GetComponent<Objects>() != null && g.transform.position.x > 1);
        var dents = tree.GetComponent<Objects>().Dents;
        // With the axe held, the second dent shows by frame 40, and the fourth by 200 frames
        // later. By then the tree's constraints are None so it can fall, and it is destroyed
        // within 250 more frames.
        Run("click Slot5", "mousedown 0", "frames 40");
        Assert.Equal(dents[1], tree.GetComponent<SpriteRenderer>().sprite);
        Run("frames 200", "mouseup 0");
        Assert.Equal(dents[3], tree.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(RigidbodyConstraints2D.None, tree.GetComponent<Rigidbody2D>().constraints);
        Run("frames 250");
        Assert.False(tree);
    }

    [Fact]
    public void EnemiesAppearOnTheGroundAndChaseThePlayer()
    {
        Play(1);
        var enemy = FirstEnemy();
        var pr = Find<ProceduralGeneration>();
        // The enemy's cell is empty and the cell below holds a tile, so it spawned standing on the
        // ground.
        var cell = Cell(pr, (int)enemy.transform.position.x, (int)Math.Floor(enemy.transform.position.y));
        Assert.Null(pr.Map.GetTile(cell));
        Assert.NotNull(pr.Map.GetTile(new Vector3Int(cell.x, cell.y - 1, 0)));

        var player = Find("Player").transform;
        // Placed 5 units right and 1 up, the enemy must close to within 1.5 units of the player in
        // 420 frames.
        enemy.transform.position = new Vector3(player.position.x + 5, player.position.y + 1, 0);
        Run("frames 420");
        Assert.True(Math.Abs(enemy.transform.position.x - player.position.x) < 1.5f);
    }

    [Fact]
    public void PauseStopsTimeAndHidesTheMobileControls()
    {
        Play(1);
        // Escape shows the pause panel, hides the Jump and JoyStick controls and sets timeScale to
        // 0, so holding D moves nothing.
        Run("press Escape");
        Assert.True(Find("PauseMenuPanel").activeSelf);
        Assert.False(Find("Jump").activeSelf);
        Assert.False(Find("JoyStick").activeSelf);
        Assert.Equal(0, Time.timeScale);
        var player = Find("Player").transform;
        float x = player.position.x;
        Run("hold D", "frames 20", "release D");
        Assert.Equal(x, player.position.x);

        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("Pause").activeSelf);
        Run("click Pause", "click Quit");
        Assert.True(Application.isQuitting);
    }

    [Theory]
    [InlineData(JoystickType.Fixed)]
    [InlineData(JoystickType.Floating)]
    [InlineData(JoystickType.Dynamic)]
    public void JoysticksMoveThePlayer(JoystickType type)
    {
        // Scenes.PC and Scenes.Joystick are static and outlive the test, so GameTest's Dispose
        // puts them back.
        Scenes.PC = false;
        Scenes.Joystick = type;
        Play(1);
        var player = Find("Player").transform;
        var background = Find("Background");
        float x = player.position.x;
        // Touching at 120,120 and moving to 220,120 pushes right. For the Dynamic type the
        // background ends at x 170, and after the lift only the Fixed one stays shown.
        Run("touch 120 120", "touch 220 120", "frames 30");
        Assert.True(player.position.x > x + 1);
        Assert.True(background.activeSelf);
        if (type == JoystickType.Dynamic) Assert.Equal(170, background.GetComponent<RectTransform>().anchoredPosition.x);
        Run("lift", "frames 1");
        Assert.Equal(type == JoystickType.Fixed, background.activeSelf);
    }

    [Fact]
    public void IdleAnimationsAndTriggersFireAtRandom()
    {
        // Runs in the start scene without Play, waiting up to 1800 frames for any idle bool. It
        // then requires a BlinkAnim or LookAnim trigger to have fired.
        var anim = Find("Player").GetComponent<Animator>();
        bool idle = false;
        for (int i = 0; i < 1800 && !idle; i++)
        {
            Run("frames 1");
            idle = anim.GetBool("ShootStone") || anim.GetBool("RoleEyes") || anim.GetBool("Blink");
        }
        Assert.True(idle);
        Assert.Contains(anim.firedTriggers, t => t == "BlinkAnim" || t == "LookAnim");
    }

    [Fact]
    public void FrameRateIsPacedToSixty()
    {
        Run("click Start", "frames 1", "click Menu", "frames 1");
        // Returning to the menu sets the rate to 60, replacing GameTest's -1. Thirty frames at 60
        // take 0.5 s, and the check allows down to 0.45.
        Assert.Equal(60, Application.targetFrameRate);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Run("frames 30");
        Assert.True(clock.Elapsed.TotalSeconds > 0.45);
    }
}
