using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as its Main does, with saves in a folder of the test's own, and drives it with
// the start's typed commands. Frames are not paced, except where a test asks for it.
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Errors.Clear();
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Data);
        Time.timeScale = 1;
        Input.Clear();
        Load.NewGame = 0;
        Application.Reset();
        Program.Start();
        Application.targetFrameRate = -1;
    }

    public void Dispose()
    {
        var errors = Engine.Errors.ToList();
        Engine.Errors.Clear();
        Scenes.PC = true;
        Scenes.Joystick = JoystickType.Fixed;
        try { Directory.Delete(Data, true); } catch (IOException) { }
        Assert.Empty(errors);
    }

    protected static string Run(params string[] lines) => string.Join("\n", lines.Select(Program.Run)).Trim();

    protected static GameObject Find(string name) => Engine.Live().First(g => g.name == name);
    protected static T Find<T>() where T : Component => Engine.Live().Select(g => g.GetComponent<T>()).First(c => c != null);
    protected static string Label(string button) => Find(button).GetComponentInChildren<TMP_Text>().text;
    protected static Color Normal(string button) => Find(button).GetComponent<Button>().colors.normalColor;
    protected string File(string name) => Path.Combine(Data, name);

    // Slot n (1-3) named and started: scene 3 with its world generated, flat around the player's
    // start so that walking, trees and enemies do not hang on the terrain's steps, and the player standing.
    protected static void Play(int slot, string name = "World")
    {
        Run("click Start", "click Game" + slot, "type NameInput " + name, "click Play");
        Assert.Equal(3, Engine.CurrentScene);
        var pr = Find<ProceduralGeneration>();
        int level = Top(pr, 0);
        for (int x = -40; x <= 40; x++)
            for (int y = level - 4; y <= level + 40; y++)
                pr.Map.SetTile(Cell(pr, x, y), y <= level ? pr.dirt : null);
        Run("frames 150");
    }

    // The map's cell at world cell x, y.
    protected static Vector3Int Cell(ProceduralGeneration pr, int x, int y) => new Vector3Int(x - (int)pr.MapPosition.x, y - (int)pr.MapPosition.y, 0);

    // The world height of the highest tile of the map's column at world x.
    protected static int Top(ProceduralGeneration pr, int x)
    {
        int y = 200;
        while (pr.Map.GetTile(Cell(pr, x, y)) == null) y--;
        return y;
    }

    // The first enemy, waiting up to 300 frames for the spawner to bring one.
    protected static GameObject FirstEnemy()
    {
        GameObject enemy = null;
        for (int i = 0; i < 300 && enemy == null; i++)
        {
            Run("frames 1");
            enemy = Engine.Live().FirstOrDefault(g => g.GetComponent<EnemyScript>() != null);
        }
        return enemy;
    }

    protected static void Hold(string key, int frames) => Run("hold " + key, "frames " + frames, "release " + key, "frames 1");

    // The screen pixel over a world point, for the main camera as it stands.
    protected static string Pixel(float x, float y)
    {
        var cam = Camera.main;
        float pixelsPerUnit = Screen.height / (2 * cam.orthographicSize);
        var p = cam.transform.position;
        return $"{(x - p.x) * pixelsPerUnit + Screen.width / 2f} {(y - p.y) * pixelsPerUnit + Screen.height / 2f}";
    }
}
