// The engine's part that the game's scenes play: each scene is built from the project's classes and
// wired as the scene files would wire them. Blank sprites and tiles stand in for the art.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Builds scenes 0, 2 and 3 in code. Each builder creates its objects and fills in the fields the
/// game's components read, so PC and Joystick must be set before a scene loads.
/// </summary>
public static class Scenes
{
    // PC: keyboard and mouse; otherwise the joystick of the chosen type and touches.
    public static bool PC = true;
    /// <summary>
    /// World adds a FloatingJoystick for Floating, a DynamicJoystick for Dynamic, and a
    /// FixedJoystick for any other value.
    /// </summary>
    public static JoystickType Joystick = JoystickType.Fixed;

    /// <summary>
    /// Keyed by tile instance. Tile&lt;T&gt; adds one entry for each tile it creates, so every
    /// scene load adds keys for its new tiles, which Program.Glyph looks up.
    /// </summary>
    public static readonly Dictionary<TileBase, char> Glyphs = new Dictionary<TileBase, char>();
    /// <summary>
    /// Player creates one sprite child per name, and Show's "look" line lists these children.
    /// </summary>
    static readonly string[] PartNames = { "Hat", "Head", "Eye", "EyeBrow", "EyeLid", "Ear", "Body", "LeftArm", "RightArm", "LeftLeg", "RightLeg", "LeftFoot", "RightFoot" };

    /// <summary>
    /// Only indices 0, 2 and 3 get builders here.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, MainMenu);
        Engine.RegisterScene(2, SaveMenu);
        Engine.RegisterScene(3, World);
    }

    /// <summary>
    /// The position is set after parenting, so x and y are relative to the parent. Z is always 0
    /// here; Camera moves itself afterwards.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Several tiles may share a glyph, as the three star tiles all draw '+'.
    /// </summary>
    static T Tile<T>(string name, char glyph) where T : TileBase, new()
    {
        var tile = ScriptableObject.CreateInstance<T>();
        tile.name = name;
        Glyphs[tile] = glyph;
        return tile;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The label child is named name + "Label". Show reads it through GetComponentInChildren. A
    /// null onClick adds no listener, which lets World attach the Sprint handler itself.
    /// </summary>
    static Button Btn(string name, Transform parent, string label, UnityAction onClick)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        Text(name + "Label", button.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Canvas UI(string name) => Obj(name).AddComponent<Canvas>();

    /// <summary>
    /// Z is reset to -10 because Obj always places objects at z = 0. The MainCamera tag is what
    /// Camera.main finds, and an orthographic size of 10 makes the view 20 world units tall.
    /// </summary>
    static GameObject Camera(float x, float y)
    {
        var cam = Obj("Main Camera", null, x, y);
        cam.transform.localPosition = new Vector3(x, y, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 10;
        return cam;
    }

    /// <summary>
    /// Main menu and game differ only in extraHeight (-8 versus 5) and MainScene. An empty object
    /// tagged "ChunkRoot" is also created.
    /// </summary>
    static Generation ChunkWorld(bool mainScene, out LoadManager loadManager)
    {
        var g = Obj("Generation").AddComponent<Generation>();
        g.tag = "Generation";
        g.heightValue = 10;
        g.smoothness = 20;
        g.extraHeight = mainScene ? -8 : 5;
        g.size = 16;
        g.MainScene = mainScene;
        Obj("ChunkRoot").tag = "ChunkRoot";

        // The chunk is assembled with its trigger collider, a child tilemap with renderer and the
        // wall rule tile. It is then passed to Engine.Template, and the result becomes
        // LoadManager.Chunk.
        var chunk = Obj("Chunk");
        var c = chunk.AddComponent<Chunk>();
        chunk.AddComponent<BoxCollider2D>().isTrigger = true;
        var tilemap = Obj("Tilemap", chunk.transform);
        c.chunk = tilemap.AddComponent<Tilemap>();
        tilemap.AddComponent<TilemapRenderer>();
        c.Tiles = new[] { Tile<RuleTile>("wall", '.') };
        loadManager = Obj("LoadManager").AddComponent<LoadManager>();
        loadManager.Chunk = Engine.Template(chunk);
        return g;
    }

    static GameObject Player(bool game, out PlayerAnims pa)
    {
        // The game start is (0, 30), and the menus use (6, -1).
        var player = Obj("Player", null, game ? 0 : 6, game ? 30 : -1);
        player.tag = "Player";
        foreach (var part in PartNames)
        {
            Obj(part, player.transform).AddComponent<SpriteRenderer>().sprite = new Sprite(part);
        }
        var animator = player.AddComponent<Animator>();
        // The animator starts in "Player_idle" with an AutoAnim behaviour. PlayerAnims receives
        // this animator and the PC flag.
        animator.defaultState = "Player_idle";
        animator.behaviours.Add(ScriptableObject.CreateInstance<AutoAnim>());
        pa = player.AddComponent<PlayerAnims>();
        pa.Anim = animator;
        pa.PC = PC;
        return player;
    }

    static Tilemap Tilemap(string name, float x, float y, bool solid = false)
    {
        var go = Obj(name, null, x, y);
        var map = go.AddComponent<Tilemap>();
        go.AddComponent<TilemapRenderer>();
        // Only solid maps get a TilemapCollider2D, which is also how Show ranks them above the
        // others.
        if (solid) go.AddComponent<TilemapCollider2D>();
        return map;
    }

    // The sun, the global light and its stars: one SunLight in light mode, one in stars mode.
    static SunMovement Sky(bool mainMenu, GameObject player, PauseMenu psm, PlayerMovement pm, out SunLight light, out List<Tilemap> skies)
    {
        var sun = Obj("Sun");
        sun.AddComponent<SpriteRenderer>().sprite = new Sprite("sun");
        var sm = sun.AddComponent<SunMovement>();
        sm.Sun = sun;
        sm.Player = player;
        sm.speed = 0.1f;
        sm.width = 30;
        sm.height = 15;
        sm.MainScene = mainMenu;
        var globalLight = Obj("GlobalLight");
        globalLight.AddComponent<Light2D>().intensity = 1;
        var starLight = Obj("StarLight");
        starLight.AddComponent<Light2D>().intensity = 1;

        skies = new List<Tilemap>();
        var star = new[] { Tile<Tile>("star1", '+'), Tile<Tile>("star2", '+'), Tile<Tile>("star3", '+') };
        // The main menu builds one Stars object with three tilemaps, and the game builds three
        // with nine. Stars i sits at x = -45 + 30i (-45, -15, 15), and its maps are named
        // Sky(3i+1) to Sky(3i+3), so i = 1 gives Sky4 to Sky6. Only the third has Right set.
        for (int i = 0; i < (mainMenu ? 1 : 3); i++)
        {
            var s = Obj("Stars" + (i + 1)).AddComponent<Stars>();
            s.foreGround1 = Tilemap("Sky" + (3 * i + 1), -45 + 30 * i, 5);
            s.foreGround2 = Tilemap("Sky" + (3 * i + 2), -45 + 30 * i, 5);
            s.foreGround3 = Tilemap("Sky" + (3 * i + 3), -45 + 30 * i, 5);
            skies.AddRange(new[] { s.foreGround1, s.foreGround2, s.foreGround3 });
            s.star1 = (Tile)star[0];
            s.star2 = (Tile)star[1];
            s.star3 = (Tile)star[2];
            s.width = 30;
            s.height = 30;
            s.MainMenu = mainMenu;
            s.Right = i == 2;
        }

        light = null;
        // The loop adds two SunLight components to the sun. The first (stars false) drives
        // GlobalLight and is returned through light; the second drives StarLight.
        foreach (bool stars in new[] { false, true })
        {
            var sl = sun.AddComponent<SunLight>();
            sl.sm = sm;
            sl.psm = psm;
            sl.pm = pm;
            sl.Sun = sun;
            sl.Light = stars ? starLight : globalLight;
            sl.Player = player;
            sl.MainMenu = mainMenu;
            sl.stars = stars;
            sl.PC = PC;
            sl.startLightIntensity = 1;
            sl.foreGround1 = skies[0]; sl.foreGround2 = skies[1]; sl.foreGround3 = skies[2];
            // Maps four to nine exist only in the game, since the menu's skies list holds three
            // entries and skies[3] would be out of range.
            if (!mainMenu)
            {
                sl.foreGround4 = skies[3]; sl.foreGround5 = skies[4]; sl.foreGround6 = skies[5];
                sl.foreGround7 = skies[6]; sl.foreGround8 = skies[7]; sl.foreGround9 = skies[8];
            }
            if (!stars) light = sl;
        }
        return sm;
    }

    // The character editor's panels; the hex field is the colour picker's child 3.
    static PlayerEditor Editor(GameObject player, PlayerAnims pa, SaveName sn, bool mainMenu)
    {
        var pe = Obj("PlayerEditorScript").AddComponent<PlayerEditor>();
        pe.Player = player;
        pe.pa = pa;
        pe.sn = sn;
        pe.MainMenu = mainMenu;
        pe.PlayMenu = !mainMenu;
        pe.PC = PC;
        // All editor panels hang under one canvas, so they are reached as its children.
        pe.playerEditor = UI("PlayerEditor");
        var root = pe.playerEditor.transform;
        pe.Buttons = Obj("Parts", root);
        Btn("HeadParts", pe.Buttons.transform, "Head", pe.HeadParts);
        Btn("Arms", pe.Buttons.transform, "Arms", pe.Arms);
        Btn("BodyParts", pe.Buttons.transform, "Body", pe.BodyParts);
        Btn("Legs", pe.Buttons.transform, "Legs", pe.Legs);
        Btn("SelectAll1", pe.Buttons.transform, "All", () => pe.SelectAll(1));
        pe.HeadPartButtons = Obj("HeadPartButtons", root);
        string[] head = { "Head", "Eye", "Ear", "Hat", "EyeLid", "EyeBrow" };
        // Copying i into n gives each lambda its own index. Capturing the loop variable would hand
        // every button the value i has after the loop ends. EditHead0 to EditHead5 follow the
        // order of the head array.
        for (int i = 0; i < head.Length; i++) { int n = i; Btn("EditHead" + i, pe.HeadPartButtons.transform, head[i], () => pe.EditHead(n)); }
        // SelectAll's argument follows the panel order: 1 for the part groups, then 2 head, 3
        // arms, 4 body, 5 legs.
        Btn("SelectAll2", pe.HeadPartButtons.transform, "All", () => pe.SelectAll(2));
        pe.ArmPartButtons = Obj("ArmPartButtons", root);
        string[] arms = { "LeftArm", "RightArm" };
        for (int i = 0; i < arms.Length; i++) { int n = i; Btn("EditArms" + i, pe.ArmPartButtons.transform, arms[i], () => pe.EditArms(n)); }
        Btn("SelectAll3", pe.ArmPartButtons.transform, "All", () => pe.SelectAll(3));
        pe.BodyPartButtons = Obj("BodyPartButtons", root);
        Btn("EditBody0", pe.BodyPartButtons.transform, "Body", () => pe.EditBody(0));
        Btn("SelectAll4", pe.BodyPartButtons.transform, "All", () => pe.SelectAll(4));
        pe.LegPartButtons = Obj("LegPartButtons", root);
        string[] legs = { "LeftLeg", "RightLeg", "LeftFoot", "RightFoot" };
        for (int i = 0; i < legs.Length; i++) { int n = i; Btn("EditLegs" + i, pe.LegPartButtons.transform, legs[i], () => pe.EditLegs(n)); }
        Btn("SelectAll5", pe.LegPartButtons.transform, "All", () => pe.SelectAll(5));
        pe.ColorPicker = Obj("ColorPicker", root);
        // Hue, Saturation and Preview are created first, so the Hex input field lands at child
        // index 3.
        Obj("Hue", pe.ColorPicker.transform);
        Obj("Saturation", pe.ColorPicker.transform);
        Obj("Preview", pe.ColorPicker.transform);
        Obj("Hex", pe.ColorPicker.transform).AddComponent<InputField>();
        pe.SaveButton = Btn("SaveLook", root, "Save", pe.SaveLook).gameObject;
        pe.BackButton = Btn("EditorBack", root, "Back", pe.Back).gameObject;
        return pe;
    }

    static void MainMenu()
    {
        Camera(0, 0);
        Obj("FPS").AddComponent<FPS>();
        // No ground collider and no PlayerMovement are built here, and Sky gets null for the pause
        // menu and movement.
        ChunkWorld(true, out _);
        var player = Player(false, out var pa);
        pa.MainMenu = true;
        Sky(true, player, null, null, out _, out _);

        // The editor is built before the main canvas, so pe.MainCanvas is only assigned
        // afterwards.
        var pe = Editor(player, pa, null, true);
        var canvas = UI("MainCanvas");
        var menu = canvas.gameObject.AddComponent<MenuButtons>();
        Btn("Start", canvas.transform, "Start", menu.StartButton);
        Btn("Quit", canvas.transform, "Quit", menu.Quit);
        pe.MainCanvas = canvas.gameObject;
        // The Character button is created with no parent, so it is a root object.
        pe.PlayersButton = Btn("EditCharacter", null, "Character", pe.openPlayerEditor).gameObject;
    }

    static void SaveMenu()
    {
        Camera(0, 0);
        var player = Player(false, out var pa);
        // Moves the player to (0, -1), replacing the menu position Player sets.
        player.transform.position = new Vector3(0, -1, 0);

        var saveMenu = UI("SaveMenu");
        var menu = saveMenu.transform;
        // SaveName and MenuButtons sit on the save canvas itself, and the editor receives this
        // SaveName.
        var sn = saveMenu.gameObject.AddComponent<SaveName>();
        sn.SaveMenu = saveMenu.gameObject;
        var pe = Editor(player, pa, sn, false);

        var load = Obj("Load").AddComponent<Load>();
        load.pe = pe;
        load.sn = sn;
        load.Player = player;
        load.PC = PC;
        load.MainText = Text("Title", menu, "Select a game");
        // The three game buttons start with empty labels.
        load.Button1 = Btn("Game1", menu, "", load.TxT1);
        load.Button2 = Btn("Game2", menu, "", load.TxT2);
        load.Button3 = Btn("Game3", menu, "", load.TxT3);
        Btn("Settings1", menu, "...", load.openSettings1);
        Btn("Settings2", menu, "...", load.openSettings2);
        Btn("Settings3", menu, "...", load.openSettings3);
        load.UserInputText = Text("NameInput", menu, "");
        // SaveName and Load share the same name label, which the "type NameInput" command writes.
        sn.UserInputText = load.UserInputText;
        // The placeholder is a grey child text of the name label.
        load.PlaceHolder = Text("Placeholder", load.UserInputText.transform, "Enter a name");
        load.PlaceHolder.color = new Color(0.5f, 0.5f, 0.5f);
        Btn("Play", menu, "Play", load.Play);
        Btn("Rename", menu, "Rename", sn.Rename);
        Btn("Cancel", menu, "Cancel", sn.Cancel);
        load.Back = Btn("Back", menu, "Back", load.BackMenu);
        Btn("Menu", menu, "Main menu", saveMenu.gameObject.AddComponent<MenuButtons>().MainMenu);
        // Each "Use menu look" button passes its slot number, 1 to 3, through its own copy n.
        for (int i = 1; i <= 3; i++) { int n = i; Btn("NewCharacter" + i, menu, "Use menu look", () => pe.newCharacter(n)); }
        pe.PlayersButton = Btn("EditCharacter", menu, "Character", pe.openPlayerEditor).gameObject;
        load.PlayerButton = Obj("PlayerSelect", menu);
        load.CreateButton = Obj("CreateButton", menu);

        load.SaveSetting = Obj("SaveSetting", menu);
        load.ss = load.SaveSetting.AddComponent<SaveSettings>();
        load.ss.load = load;
        Btn("Delete", load.SaveSetting.transform, "Delete", load.Delete);
        // The settings panel starts inactive. Until something activates it, Program.Named cannot
        // find its Delete button and Show does not list it.
        load.SaveSetting.SetActive(false);
    }

    static GameObject Item(string name, Transform registry, Inventory inventory, ItemRegistry ir, GameObject player)
    {
        var item = Obj(name, registry);
        // The sprite is named after the item, which is what Program.Glyph reads from a dropped
        // item.
        item.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        item.AddComponent<Rigidbody2D>();
        item.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var handler = item.AddComponent<ItemHandler>();
        handler.inventory = inventory;
        handler.ir = ir;
        handler.Player = player;
        return item;
    }

    static void World()
    {
        var cam = Camera(0, 0);
        var g = ChunkWorld(false, out _);
        var player = Player(true, out var pa);
        // With a 2-unit collider centred on the player, the ground check one unit below sits at
        // the collider's bottom edge.
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 2);
        var pm = player.AddComponent<PlayerMovement>();
        pm.pa = pa;
        pm.PC = PC;
        pm.groundCheck = Obj("GroundCheck", player.transform, 0, -1).transform;
        // ~0 sets every bit of the layer mask, so all layers count as ground.
        pm.whatIsGround = ~0;
        pm.checkRadius = 0.1f;
        pm.speed = 4;
        pm.runSpeed = 8;
        pm.jump = 7;
        pm.saveInterval = 1;
        var follow = cam.AddComponent<CameraMovement>();
        follow.target = player.transform;
        follow.offset = new Vector3(0, 0, -10);
        // A separate PlayerEditor with only Player set.
        Obj("PlayerEditorScript").AddComponent<PlayerEditor>().Player = player;

        var map = Tilemap("Map", 0, 0, true);
        var pr = map.gameObject.AddComponent<ProceduralGeneration>();
        pr.g = g;
        pr.Map = map;
        pr.dirt = Tile<RuleTile>("dirt", 'd');
        pr.stone = Tile<RuleTile>("stone", 's');
        pr.width = 200;
        pr.depth = 30;
        pr.dirtDepth = 4;

        var hud = UI("HUD").transform;
        var inventory = hud.gameObject.AddComponent<Inventory>();
        var registry = Obj("ItemRegistry");
        var ir = registry.AddComponent<ItemRegistry>();
        // The index order matters: 1 (dirt) and 2 (stone) become BlockPlacement's drop templates,
        // and 5 (axe) carries the AxeHit trigger below.
        string[] items = { "empty", "dirt", "stone", "pickaxe", "item4", "axe", "sword" };
        ir.Items = new GameObject[items.Length];
        for (int i = 0; i < items.Length; i++) ir.Items[i] = Engine.Template(Item(items[i], registry.transform, inventory, ir, player));

        var hand = Obj("Hand", player.transform, 0.5f, 0);
        var hi = hand.AddComponent<HoldingItem>();
        hi.i = inventory;
        hi.ir = ir;
        // HoldingItems is filled in the same order as ir.Items, so index i names the same item in
        // both, and each held sprite is copied from its template.
        for (int i = 0; i < items.Length; i++)
        {
            var held = Obj("Holding_" + items[i], hand.transform);
            held.AddComponent<SpriteRenderer>().sprite = ir.Items[i].GetComponent<SpriteRenderer>().sprite;
            hi.HoldingItems.Add(held);
        }
        // The axe's hit box is a 4 by 4 trigger, 4 units from the held axe, tagged "Axe" and
        // inactive at the start.
        var axeHit = Obj("AxeHit", hi.HoldingItems[5].transform, 4, 0);
        axeHit.tag = "Axe";
        var axeCollider = axeHit.AddComponent<BoxCollider2D>();
        axeCollider.size = new Vector2(4, 4);
        axeCollider.isTrigger = true;
        axeHit.SetActive(false);
        pa.hi = hi;

        // There are seven hotbar slots plus AmorSlot, each nesting button, image, number and count
        // text. The button named Slot3 calls SlotButton(2), so the indices start at 0.
        var slots = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            int n = i;
            slots[i] = Obj(i < 7 ? "HotbarSlot" + (i + 1) : "AmorSlot", hud);
            var button = Obj("Slot" + (i + 1), slots[i].transform).AddComponent<Button>();
            button.onClick.AddListener(() => inventory.SlotButton(n));
            var image = Obj("Slot" + (i + 1) + "Item", button.transform).AddComponent<Image>();
            Text("Slot" + (i + 1) + "Count", Obj("Slot" + (i + 1) + "Number", image.transform).transform, "");
        }
        inventory.Slot1 = slots[0]; inventory.Slot2 = slots[1]; inventory.Slot3 = slots[2]; inventory.Slot4 = slots[3];
        inventory.Slot5 = slots[4]; inventory.Slot6 = slots[5]; inventory.Slot7 = slots[6]; inventory.AmorSlot = slots[7];
        inventory.MouseSlot = Obj("MouseSlot", hud);
        inventory.MouseSlot.AddComponent<Image>();
        Text("MouseCount", Obj("MouseNumber", inventory.MouseSlot.transform).transform, "");
        inventory.hi = hi;
        inventory.ir = ir;
        inventory.pr = pr;

        // BlockPlacement lives on the player and shares the inventory, tiles and item templates
        // built above.
        var bp = player.AddComponent<BlockPlacement>();
        inventory.bp = bp;
        bp.pr = pr; bp.pm = pm; bp.inventory = inventory; bp.hi = hi; bp.ir = ir; bp.pa = pa; bp.Map = map;
        bp.dirt = pr.dirt; bp.stone = pr.stone; bp.Dirt = ir.Items[1]; bp.Stone = ir.Items[2];
        bp.PC = PC;

        var pauseUI = UI("PauseUI").transform;
        var psm = pauseUI.gameObject.AddComponent<PauseMenu>();
        bp.psm = psm;
        psm.PauseMenuUI = Obj("PauseMenuPanel", pauseUI);
        Btn("Resume", psm.PauseMenuUI.transform, "Resume", psm.Resume);
        Btn("MainMenu", psm.PauseMenuUI.transform, "Main menu", psm.MainMenu);
        Btn("Quit", psm.PauseMenuUI.transform, "Quit", psm.Quit);
        psm.PauseButton = Btn("Pause", pauseUI, "Pause", psm.Pause).gameObject;
        psm.JumpButton = Btn("Jump", pauseUI, "Jump", pm.Jump).gameObject;
        // Btn attaches no listener here. The Sprint listener goes to the ButtonHandler that gets
        // the movement script.
        var sprint = Btn("Sprint", pauseUI, "Sprint", null);
        var handler = sprint.gameObject.AddComponent<ButtonHandler>();
        handler.pm = pm;
        sprint.onClick.AddListener(handler.Sprint);

        psm.JoyStick = Obj("JoyStick", pauseUI);
        var stick = Obj("Joystick", psm.JoyStick.transform);
        var area = stick.AddComponent<RectTransform>();
        // The joystick's area is half the screen wide and the full screen tall.
        area.sizeDelta = new Vector2(Screen.width / 2, Screen.height);
        Joystick joystick = Joystick == JoystickType.Floating ? stick.AddComponent<FloatingJoystick>()
            : Joystick == JoystickType.Dynamic ? stick.AddComponent<DynamicJoystick>() : (Joystick)stick.AddComponent<FixedJoystick>();
        var background = Obj("Background", stick.transform).AddComponent<RectTransform>();
        background.anchoredPosition = new Vector2(120, 120);
        var handle = Obj("Handle", background.transform).AddComponent<RectTransform>();
        // Joystick's background and handle are non-public fields, so they are set by reflection on
        // those names. The joystick is built whether or not PC is set.
        typeof(Joystick).GetField("background", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(joystick, background);
        typeof(Joystick).GetField("handle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(joystick, handle);
        pm.joystick = joystick;

        // Sky runs after the pause menu and movement exist because each SunLight takes both. The
        // returned SunMovement is what PlayerMovement.Save uses.
        var sm = Sky(false, player, psm, pm, out var sunLight, out _);
        pm.sm = sm;
        // The torch has three Flame children and is linked both ways with the global-light
        // SunLight. Both torches are tagged TorchLight, and Show takes whichever
        // FindGameObjectWithTag returns.
        var torchAnim = Obj("Torch", null, -3, 18).AddComponent<TorchAnim>();
        torchAnim.sl = sunLight;
        torchAnim.gameObject.tag = "TorchLight";
        torchAnim.gameObject.AddComponent<Light2D>();
        for (int i = 0; i < 3; i++) torchAnim.Anims.Add(Obj("Flame" + i, torchAnim.transform));
        var torch2 = Obj("Torch2", null, 10, 18);
        torch2.tag = "TorchLight";
        torch2.AddComponent<Light2D>();
        sunLight.ta = torchAnim;

        // Each background is two copies side by side, centred on their origins: the wrap moves the copy
        // the camera has left behind past the other one (by 2 widths, less 3 for a sprite).
        foreach (float x in new[] { -19.25f, 19.25f })
        {
            var clouds = Obj("Clouds", null, x, 20);
            clouds.AddComponent<SpriteRenderer>().sprite = new Sprite("clouds") { size = new Vector2(40, 5) };
            var cloudLayer = clouds.AddComponent<Parallax>();
            cloudLayer.camera = cam;
            cloudLayer.parallaxEffect = 0.8f;
        }
        var hill = Tile<Tile>("hill", '^');
        foreach (float x in new[] { -20f, 20f })
        {
            var hills = Tilemap("Hills", x, 12);
            // Each hill map holds 40 tiles, from cell -20 to 19, so the copies at x = ±20 cover
            // world columns -40 to 39.
            for (int i = -20; i < 20; i++) hills.SetTile(new Vector3Int(i, 0, 0), hill);
            var hillLayer = hills.gameObject.AddComponent<Parallax>();
            hillLayer.camera = cam;
            hillLayer.parallaxEffect = 0.5f;
            hillLayer.tilemap = true;
        }

        // The four dent sprites are one list shared by every tree.
        var dents = new List<Sprite> { new Sprite("tree"), new Sprite("tree dent 1"), new Sprite("tree dent 2"), new Sprite("tree dent 3") };
        foreach (float x in new[] { 1.6f, -12f, 15f })
        {
            var tree = Obj("Tree", null, x, 35);
            tree.AddComponent<SpriteRenderer>();
            // Freezing X and rotation lets a tree fall only straight down onto the ground.
            tree.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            tree.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
            var objects = tree.AddComponent<Objects>();
            objects.pa = pa;
            objects.hi = hi;
            objects.Dents = dents;
        }

        var enemy = Obj("Enemy");
        enemy.AddComponent<SpriteRenderer>().sprite = new Sprite("enemy");
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        // The trigger circle of radius 6 sits beside a solid 0.9 by 0.9 box.
        enemy.AddComponent<CircleCollider2D>().radius = 6;
        enemy.GetComponent<CircleCollider2D>().isTrigger = true;
        var es = enemy.AddComponent<EnemyScript>();
        es.pr = pr; es.Player = player; es.Map = map;
        es.groundCheck = Obj("GroundCheck", enemy.transform, 0, -0.5f).transform;
        es.whatIsGround = ~0;
        es.checkRadius = 0.1f;
        es.jumpForce = 6;
        var spawning = Obj("EnemySpawning").AddComponent<EnemySpawning>();
        spawning.pr = pr; spawning.Player = player; spawning.Map = map;
        // The enemy built here is passed to Engine.Template and the result is kept as
        // EnemySpawning's Enemy.
        spawning.Enemy = Engine.Template(enemy);
    }
}
