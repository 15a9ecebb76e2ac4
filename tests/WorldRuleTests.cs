/*
 * Checks world rules by playing and acting on tiles in world coordinates. pr is the scene's
 * ProceduralGeneration, and At reads its tilemap through Cell. Click turns a world point into a
 * screen pixel, holds the left button for a number of frames, releases it and waits one more
 * frame. Target cells are derived from the player's position and the row Top gives for a column,
 * and tests read the result back with At and the inventory counts. Enemy tests use Land to let a
 * body settle before tiles are set beside it, so a jump can be traced to that tile.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

// The game world's rules: placement, mining, chunk saves, enemies, jumping, pause and torches.
public class WorldRuleTests : GameTest
{
    /// <summary>
    /// As a property, this looks up the component again on every access instead of keeping a
    /// reference.
    /// </summary>
    static ProceduralGeneration pr => Find<ProceduralGeneration>();
    static TileBase At(int x, int y) => pr.Map.GetTile(Cell(pr, x, y));
    // Runs at least 30 frames, and up to 120 until the enemy stops rising or falling.
    static void Land(GameObject enemy)
    {
        // Because && binds before ||, the first 30 frames run whatever the velocity, and after
        // that only while the enemy still moves vertically, up to 120.
        for (int i = 0; i < 120 && enemy.GetComponent<Rigidbody2D>().velocity.y != 0 || i < 30; i++) Run("frames 1");
    }
    /// <summary>
    /// The frames argument is how long the button stays down, which the mining test varies.
    /// </summary>
    static void Click(float x, float y, int frames = 1) => Run("mouse " + Pixel(x, y), "mousedown 0", "frames " + frames, "mouseup 0", "frames 1");

    [Fact]
    public void BlocksGoOnlyIntoEmptyCellsTouchingATileAwayFromThePlayer()
    {
        Play(1);
        var inventory = Find<Inventory>();
        int px = (int)Math.Floor(Find("Player").transform.position.x);
        int x = px + 5, top = Top(pr, x);
        Run("click Slot1");
        Click(x + 0.5f, top + 3.5f);
        // A cell three above the column's top has no tile touching it, so nothing is placed.
        Assert.Null(At(x, top + 3));
        var ground = At(x, top);
        Click(x + 0.5f, top + 0.5f);
        Assert.Equal(ground, At(x, top));
        int near = Top(pr, px + 1);
        Click(px + 1.5f, near + 1.5f);
        // A cell right beside the player is refused even when it touches a tile.
        Assert.Null(At(px + 1, near + 1));
        // After three refused placements the count is still 30, so a refusal costs no item;
        // compare 29 after one placement in the phone test.
        Assert.Equal(30, inventory.ItemNumber[0]);

        Run("click Slot2");
        Click(x + 0.5f, top + 1.5f);
        // One row above the column's top touches the ground and is away from the player, so
        // placement succeeds.
        Assert.Equal(pr.stone, At(x, top + 1));
        Assert.Equal(3, inventory.ItemNumber[1]);
    }

    [Fact]
    public void OnAPhoneATouchOutsideTheJoystickPlacesTheBlock()
    {
        // Switches to touch input before the scene starts, so the game runs as on a phone.
        Scenes.PC = false;
        Play(1);
        int x = (int)Math.Floor(Find("Player").transform.position.x) + 5, top = Top(pr, x);
        Run("click Slot1", "touch " + Pixel(x + 0.5f, top + 1.5f), "frames 1", "lift", "frames 1");
        Assert.Equal(pr.dirt, At(x, top + 1));
        Assert.Equal(29, Find<Inventory>().ItemNumber[0]);
    }

    [Fact]
    public void MiningNeedsTheHoldClearsOnlyBlocksAndDropsTheirItem()
    {
        Play(1);
        var inventory = Find<Inventory>();
        // The tile nine rows below the column's top is asserted to be stone before any mining.
        int x = (int)Find("Player").transform.position.x + 4, stone = Top(pr, x) - 9;
        Assert.Equal(pr.stone, At(x, stone));
        Run("click Slot8");
        Click(x + 0.5f, stone + 0.5f, 30);
        // A 30-frame hold is too short, while the 120-frame hold below clears the tile.
        Assert.Equal(pr.stone, At(x, stone));
        Click(x + 0.5f, stone + 0.5f, 120);
        Assert.Null(At(x, stone));
        // Slot 8's count stays at 999, and the mined stone appears as a separate item object in
        // the world.
        Assert.Equal(999, inventory.ItemNumber[7]);
        Assert.Contains(Engine.Live(), g => g.GetComponent<ItemHandler>() != null && g.GetComponent<SpriteRenderer>().sprite.name == "stone");

        // Holding on an empty cell twenty rows above the stone mines nothing and leaves the count
        // unchanged.
        Click(x + 0.5f, stone + 20.5f, 120);
        Assert.Equal(999, inventory.ItemNumber[7]);
    }

    [Fact]
    public void AChunkSavesItsTilesWhenUnloadedAndLoadsThemBack()
    {
        Play(1);
        var root = GameObject.FindGameObjectWithTag("ChunkRoot").transform;
        var chunk = root.Cast<Transform>().Select(t => t.GetComponent<Chunk>()).First(c => c.Position.x == 0 && c.Position.y == 0);
        bool had = chunk.chunk.GetTile(new Vector3Int(3, 3, 0)) != null;
        // Toggling the tile makes the saved state differ from what generation would produce,
        // whichever way the tile started.
        chunk.chunk.SetTile(new Vector3Int(3, 3, 0), had ? null : chunk.Tiles[0]);

        var player = Find("Player");
        // Freezing the body keeps the player at each teleported spot, so the chunk unloads and
        // reloads as planned.
        player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        player.transform.position = new Vector3(600, 30, 0);
        Run("frames 90");
        // A destroyed Unity object compares as false, so this shows the chunk was unloaded.
        Assert.False(chunk);
        Assert.True(System.IO.File.Exists(File("mapData1/100000.0,0")));

        player.transform.position = new Vector3(0, 30, 0);
        Run("frames 120");
        var back = root.Cast<Transform>().Select(t => t.GetComponent<Chunk>()).First(c => c.Position.x == 0 && c.Position.y == 0);
        // The reloaded chunk must carry the toggled tile, not a freshly generated one.
        Assert.Equal(!had, back.chunk.GetTile(new Vector3Int(3, 3, 0)) != null);
        Assert.Equal(back.Tiles[0], back.chunk.GetTile(new Vector3Int(0, 0, 0)));
    }

    [Fact]
    public void AChasingEnemyJumpsAtATileAhead()
    {
        Play(1);
        Run("frames 160");
        var enemy = Engine.Live().First(g => g.GetComponent<EnemyScript>() != null);
        Run("frames 260");
        var player = Find("Player").transform;
        // Placed 4.5 units right of the player, the enemy chases leftwards, so the cell at x minus
        // one is ahead of it.
        enemy.transform.position = new Vector3(player.position.x + 4.5f, player.position.y, 0);
        Land(enemy);
        var p = enemy.transform.position;
        pr.Map.SetTile(Cell(pr, (int)Math.Floor(p.x - 1), (int)Math.Floor(p.y)), pr.dirt);
        Run("frames 1");
        // Setting that one tile must give an upward velocity of exactly 6 on the very next frame.
        Assert.Equal(6, enemy.GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void AWanderingEnemyKeepsItsWayForAWhileAndJumpsAtATileAhead()
    {
        Play(1);
        var enemy = FirstEnemy();
        var body = enemy.GetComponent<Rigidbody2D>();
        var player = Find("Player").transform;
        // Placed 30.5 units away, against 4.5 in the chase test, the enemy is expected to wander
        // instead of chase.
        enemy.transform.position = new Vector3(player.position.x + 30.5f, player.position.y, 0);
        Run("frames 260");
        int turns = 0;
        for (int i = 0; i < 60; i++)
        {
            float before = body.velocity.x;
            Run("frames 1");
            // A negative product means the horizontal velocity changed sign; for example, 2 then
            // -2 gives -4 and counts as one turn.
            if (before * body.velocity.x < 0) turns++;
        }
        Assert.True(turns <= 1, turns + " turns in a second");

        Land(enemy);
        var p = enemy.transform.position;
        pr.Map.SetTile(Cell(pr, (int)Math.Floor(p.x - 1), (int)Math.Floor(p.y)), pr.dirt);
        // Tiles go on both sides because the wandering direction is not known in advance.
        pr.Map.SetTile(Cell(pr, (int)Math.Floor(p.x + 1), (int)Math.Floor(p.y)), pr.dirt);
        Run("frames 1");
        Assert.Equal(6, body.velocity.y);
    }

    [Fact]
    public void ThePlayerJumpsOnlyFromTheGround()
    {
        Play(1);
        var pm = Find<PlayerMovement>();
        Run("click Jump", "frames 5");
        float y = pm.transform.position.y;
        Run("press Space", "frames 5");
        // Pressing Space while airborne must not add a second jump.
        Assert.Equal(1, pm.JumpCount);
        // A jump starting at 7 slowed by 9.81 over ten frames at 60 per second falls below 7 −
        // 1.635 + 0.01 = 5.375, so a second jump boost would exceed this bound.
        Assert.True(pm.GetComponent<Rigidbody2D>().velocity.y < 7 - 9.81f * 10 / 60 + 0.01f);
        Run("frames 90");
        Assert.False(pm.isJumping);
        // Ninety more frames are enough to land, which resets the jump state.
        Assert.Equal(0, pm.JumpCount);
        Run("press W", "frames 5");
        Assert.True(pm.isJumping);
    }

    [Fact]
    public void PausedTimeHoldsBackTheEnemiesAndResumingLetsThemCome()
    {
        Play(1);
        Run("click Pause", "frames 400");
        // During 400 paused frames no enemy may appear, and after 200 resumed frames at least one
        // must.
        Assert.DoesNotContain(Engine.Live(), g => g.GetComponent<EnemyScript>() != null);
        Run("click Resume", "frames 200");
        Assert.Contains(Engine.Live(), g => g.GetComponent<EnemyScript>() != null);
    }

    [Fact]
    public void TorchesFlickerWithOneFlameShown()
    {
        Play(1);
        var torch = Find("Torch2").GetComponent<Light2D>();
        // Sets the sun's counter to a fixed value so the torch check starts from a known time.
        Find<SunMovement>().timeCounter = 1.57f;
        Run("frames 2");
        float before = torch.pointLightOuterRadius;
        Run("frames 13");
        float ratio = torch.pointLightOuterRadius / before;
        // Over 13 frames the radius must have been scaled by 1.1 one way; for example, 2.0 becomes
        // 2.2 or about 1.818.
        Assert.True(Math.Abs(ratio - 1.1f) < 0.001f || Math.Abs(ratio - 1 / 1.1f) < 0.001f);
        // Exactly one child of the torch object may be active.
        Assert.Single(Find("Torch").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }
}
