// The program's start: registers the three scenes, loads scene 0 and runs the frame loop, driven by
// commands typed one a line (see the README); `show` prints what a player would see.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Holds every piece of the text front end. Main and Start build the game, Run turns one typed line
/// into input events and frame steps, and Show renders the current frame as text.
/// </summary>
public static class Program
{
    /// <summary>
    /// The "--mobile" flag must be read before Start, because the scene builders read Scenes.PC and
    /// Scenes.Joystick while they create objects. The word after the flag is parsed
    /// case-insensitively, so "--mobile dynamic" selects JoystickType.Dynamic. This parse sits
    /// outside Run's try, so an unknown type name throws out of Main before any scene loads.
    /// </summary>
    public static void Main(string[] args)
    {
        int mobile = Array.IndexOf(args, "--mobile");
        if (mobile >= 0)
        {
            Scenes.PC = false;
            if (mobile + 1 < args.Length) Scenes.Joystick = Enum.Parse<JoystickType>(args[mobile + 1], true);
        }
        Start();
        string line;
        // Reading stops at end of input, or once Application.isQuitting is set after a "quit"
        // command.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            var output = Run(line);
            // Commands that succeed return an empty string, so they print nothing.
            if (output.Length > 0) Console.WriteLine(output);
        }
    }

    /// <summary>
    /// The extra step runs scene 0's first frame, so the first command already finds the menu's
    /// objects set up.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadNow(0);
        Engine.Step();
    }

    // A frame that loads a scene is followed by the new scene's first frame, the one a player sees.
    static void Frames(int n)
    {
        // The isQuitting check also stops a long "run" as soon as a clicked Quit button ends the
        // application.
        for (int i = 0; i < n && !Application.isQuitting; i++)
        {
            int scene = Engine.CurrentScene;
            Engine.Step();
            if (Engine.CurrentScene != scene) Engine.Step();
        }
    }

    /// <summary>
    /// Returns the GameObject rather than the component, so callers call GetComponent again. The
    /// first match in Engine.Live order wins. It returns null when nothing active with that name
    /// carries T, and the callers' "?." turns that into a null component.
    /// </summary>
    static GameObject Named<T>(string name) where T : class =>
        Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<T>() != null);

    /// <summary>
    /// Argument parsing fails with FormatException (int.Parse, float.Parse) or ArgumentException
    /// (Enum.Parse). These are reported as "bad command" without logging. Any other exception is
    /// logged together with the line and reported as "error".
    /// </summary>
    public static string Run(string line)
    {
        try { return Execute(line); }
        catch (Exception e) when (!(e is FormatException || e is ArgumentException))
        {
            Engine.Log(line, e);
            return "error: " + e.Message;
        }
        catch (Exception e) { return "bad command: " + e.Message; }
    }

    static string Execute(string line)
    {
        // Empty entries are dropped, so "click   Start" still gives two words and a blank line
        // returns "".
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // A missing argument reads as "0". So "run" alone steps zero frames, and "mouse 5" puts
        // the mouse at (5, 0).
        string arg(int i) => i < words.Length ? words[i] : "0";
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                var button = Named<Button>(arg(1))?.GetComponent<Button>();
                // A disabled (non-interactable) button is reported the same way as a missing one.
                if (button == null || !button.interactable) return "no button " + arg(1);
                button.onClick.Invoke();
                Frames(1);
                return "";
            case "type":
                // Words after the field name are rejoined with single spaces, so "type NameInput
                // Ann   Lee" writes "Ann Lee".
                var text = string.Join(' ', words.Skip(2));
                var field = Named<InputField>(arg(1))?.GetComponent<InputField>();
                var label = Named<TMP_Text>(arg(1))?.GetComponent<TMP_Text>();
                // An InputField is preferred. Otherwise a TMP_Text with that name is written
                // directly, as with the save menu's NameInput label.
                if (field != null) field.text = text;
                else if (label != null) label.text = text;
                else return "no field " + arg(1);
                Frames(1);
                return "";
            case "press":
                // "press" holds the key down for exactly one frame. "hold" and "release" below
                // keep it down across any number of commands.
                Input.PressKey(Key(arg(1)));
                Frames(1);
                Input.ReleaseKey(Key(arg(1)));
                return "";
            case "hold": Input.PressKey(Key(arg(1))); return "";
            case "release": Input.ReleaseKey(Key(arg(1))); return "";
            // Only sets the screen position and steps no frame, so set it before "mousedown" or
            // "mouseup", which send their pointer events at the current position.
            case "mouse": Input.mousePosition = new Vector3(float.Parse(arg(1)), float.Parse(arg(2)), 0); return "";
            case "mousedown":
                Input.PressMouse(int.Parse(arg(1)));
                EventSystem.PointerDown(Input.mousePosition);
                return "";
            case "mouseup":
                Input.ReleaseMouse(int.Parse(arg(1)));
                EventSystem.PointerUp(Input.mousePosition);
                return "";
            case "touch":
                var point = new Vector2(float.Parse(arg(1)), float.Parse(arg(2)));
                // When no touch is down, the touch begins as a pointer down. Further touches while
                // a finger is down are sent as drags to the new point.
                bool began = Input.touchCount == 0;
                Input.SetTouch(point);
                if (began) EventSystem.PointerDown(point);
                else EventSystem.Drag(point);
                return "";
            case "lift":
                // The pointer-up position is read from touch 0 before Input.Lift runs.
                if (Input.touchCount > 0) EventSystem.PointerUp(Input.GetTouch(0).position);
                Input.Lift();
                return "";
            case "frames":
            case "run":
                // "frames" and "run" are the same command.
                Frames(int.Parse(arg(1)));
                return "";
            case "show": return Show();
            case "quit": Application.Quit(); return "";
            default: return "unknown command " + words[0];
        }
    }

    /// <summary>
    /// Case-insensitive, so "space" gives KeyCode.Space. An unknown name throws ArgumentException,
    /// which Run reports as a bad command.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    // The screen as text: the scene, the active UI, the player's look and the world around the camera.
    public static string Show()
    {
        var s = new StringBuilder();
        // The second line holds only the values whose objects exist in the current scene. The
        // camera line follows only when a main camera exists.
        s.AppendLine($"scene {Engine.CurrentScene}  frame {Time.frameCount}  time {Time.time:0.0}s  timeScale {Time.timeScale}");
        var cam = Camera.main;
        var player = GameObject.FindGameObjectWithTag("Player");
        var light = GameObject.Find("GlobalLight")?.GetComponent<Light2D>();
        var torch = GameObject.FindGameObjectWithTag("TorchLight")?.GetComponent<Light2D>();
        if (player != null) s.Append($"player {(Vector2)player.transform.position}  ");
        if (light != null) s.Append($"light {light.intensity:0.00}  ");
        if (torch != null) s.Append($"torch radius {torch.pointLightOuterRadius:0.00}  ");
        var sun = GameObject.Find("Sun");
        if (sun != null) s.Append($"sun {(Vector2)sun.transform.position}");
        s.AppendLine();
        if (cam != null) s.AppendLine($"camera {(Vector2)cam.transform.position}  mouse {(Vector2)Input.mousePosition} = world {(Vector2)cam.ScreenToWorldPoint(Input.mousePosition)}");

        // Each active object gives at most one line, chosen by the first kind it matches: a button
        // with its child label and normal colour, a text that is not a button's label, an input
        // field, an image with a sprite, or any other RectTransform. Objects matching none of
        // these are not listed.
        foreach (var go in Engine.Live().Where(g => g.activeInHierarchy))
        {
            if (go.GetComponent<Button>() is Button b)
                s.AppendLine($"  [{go.name}] \"{go.GetComponentInChildren<TMP_Text>()?.text}\" {b.colors.normalColor}");
            else if (go.GetComponent<TMP_Text>() is TMP_Text t && go.transform.parent?.GetComponent<Button>() == null)
                s.AppendLine($"  {go.name}: \"{t.text}\" {t.color}");
            else if (go.GetComponent<InputField>() is InputField f)
                s.AppendLine($"  {go.name}: [{f.text}]");
            else if (go.GetComponent<Image>() is Image img && img.sprite != null)
                s.AppendLine($"  {go.name}: {img.sprite.name}");
            else if (go.GetComponent<RectTransform>() is RectTransform r)
                s.AppendLine($"  {go.name}: at {r.anchoredPosition}");
        }
        // Lists the colour of each sprite child of the player except the Hand, which carries the
        // held item.
        if (player != null && player.transform.childCount > 0)
            s.AppendLine("  look: " + string.Join(" ", player.transform.Cast<Transform>()
                .Where(t => t.GetComponent<SpriteRenderer>() != null && t.name != "Hand").Select(t => $"{t.name}{t.GetComponent<SpriteRenderer>().color}")));

        // Scene 2, the save menu, has no world to draw.
        if (cam != null && Engine.CurrentScene != 2)
        {
            // The screen's corners in world units bound the grid. Rows run from floor(high.y) - 1
            // down to floor(low.y), and columns from floor(low.x) up to floor(high.x) - 1. For
            // example, a camera at y = 0 with orthographic size 10 gives high.y = 10 and low.y =
            // -10, so 20 rows from y = 9 down to -10.
            var low = cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
            var high = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            // Only tilemaps with an enabled renderer count. OrderBy puts false before true, so
            // maps that have a collider come first and solid ground wins over sky and hills in the
            // same cell.
            var maps = Engine.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Tilemap>())
                .Where(m => m != null && m.GetComponent<TilemapRenderer>().enabled)
                .OrderBy(m => m.GetComponent<TilemapCollider2D>() == null).ToList();
            // Only root objects are drawn, so the player's parts, the hand and items held in the
            // registry never get a glyph of their own.
            var things = Engine.Live().Where(g => g.activeInHierarchy && g.transform.parent == null).ToList();
            for (int y = (int)Math.Floor(high.y) - 1; y >= (int)Math.Floor(low.y); y--)
            {
                var row = new StringBuilder();
                for (int x = (int)Math.Floor(low.x); x < (int)Math.Floor(high.x); x++) row.Append(Glyph(x, y, maps, things));
                // Trailing spaces are trimmed from each row.
                s.AppendLine(row.ToString().TrimEnd());
            }
            s.AppendLine("@ player  E enemy  T tree  D/S/P/A/W dropped dirt/stone/pickaxe/axe/sword  d dirt  s stone  . wall  + star  ^ hill");
        }
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// Objects take priority over tiles. The first object in the list whose floored position equals
    /// (x, y) decides the glyph, then the first map in the sorted order that has a tile there, and
    /// otherwise a space.
    /// </summary>
    static char Glyph(int x, int y, System.Collections.Generic.List<Tilemap> maps, System.Collections.Generic.List<GameObject> things)
    {
        foreach (var go in things)
        {
            var p = go.transform.position;
            if ((int)Math.Floor(p.x) != x || (int)Math.Floor(p.y) != y) continue;
            if (go.tag == "Player") return '@';
            if (go.GetComponent<EnemyScript>() != null) return 'E';
            if (go.GetComponent<Objects>() != null) return 'T';
            if (go.GetComponent<ItemHandler>() != null)
            {
                var sprite = go.GetComponent<SpriteRenderer>().sprite.name;
                // A dropped item shows the first letter of its sprite name, upper-cased: "dirt"
                // gives D and "pickaxe" gives P. "sword" is mapped to W so it is not confused with
                // stone's S.
                return sprite == "sword" ? 'W' : char.ToUpperInvariant(sprite[0]);
            }
        }
        foreach (var map in maps)
        {
            var origin = map.transform.position;
            // The world cell is shifted by the map's floored origin. For example, the hills map at
            // x = 20 holds world column 25 in cell 5.
            var tile = map.GetTile(new Vector3Int(x - (int)Math.Floor(origin.x), y - (int)Math.Floor(origin.y), 0));
            // '?' marks a tile that is not in Scenes.Glyphs.
            if (tile != null) return Scenes.Glyphs.TryGetValue(tile, out var c) ? c : '?';
        }
        return ' ';
    }
}
