/*
 * Builds terrain from one-dimensional Perlin noise. Start makes per-save-slot folders and sets a
 * seed, which outside the main scene is read from the stored seed file when one exists and then
 * saved. Generate fills a chunk column by column, taking each column's height from the noise at x
 * / smoothness with the seed as the second coordinate. It sets tiles from the chunk's base row up
 * to that height, then saves the chunk unless MainScene is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generation : MonoBehaviour
{
    public int seed;
    [Range(0, 100)] public float heightValue;
    [Range(0, 100)] public float smoothness;
    public int extraHeight;
    public int size;
    public bool MainScene;

    private int newGame;
    private string saveName;
    void Start()
    {
        saveName = "SAVE";
        newGame = Load.NewGame;
        // Folder names end with the save-slot number from Load.NewGame, so each slot keeps
        // separate map and seed data.
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/mapData" + Load.NewGame);
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/seedData" + Load.NewGame);

        // The random seed is replaced by load when a stored one exists. Save then writes back
        // whichever seed is in use, so the file always matches the generated world.
        seed = Random.Range(-1000000, 1000000);
        if (MainScene == false)
        {
            if(System.IO.File.Exists(Application.persistentDataPath + "/seedData" + newGame +"/" + SaveSystem1.MapPath + "." + saveName))
            {
                load();
            }
            save();
        }
    }
    private void save()
    {
        SaveSystem1.SaveSeed(this, saveName, newGame);
    }
    private void load()
    {
        MapData data = SaveSystem1.LoadSeed(saveName, newGame);
        seed = data.seed;
    }

    public IEnumerator Generate(Chunk chunk)
    {
        int XPos = chunk.Position.x;
        int YPos = chunk.Position.y;

        List<int> heights = new List<int>();

        for (int x = chunk.Position.x; x < chunk.Position.x + size; x++)
        {
            // Example: heightValue 20, noise 0.5 and extraHeight 5 give 10 + 5 = 15.
            int height = Mathf.RoundToInt(heightValue * Mathf.PerlinNoise(x / smoothness, seed));
            height += extraHeight;
            heights.Add(height);
        }
        for (int x = XPos; x <= (size + XPos)-1; x++)
        {
            for (int y = YPos; y < heights[x-XPos]; y++)
            {
                Vector3Int tilePosition = new Vector3Int(x, y, 0);
                // When y reaches the chunk's top row, y jumps to the height so the loop ends after
                // this tile, which caps a column at size rows.
                if (y - YPos == size-1)
                {
                    y = heights[x - XPos];
                }
                chunk.SetChunkTile(tilePosition, chunk.Tiles[0], false);
            }
            // Yields once per column, so generating a chunk is spread across frames.
            yield return null;
        }
        chunk.SetChunkTile(new Vector3Int(0, 0, 0), chunk.Tiles[0], true);
        if (MainScene == false)
        {
            chunk.Save();
        }
    }
    
}
