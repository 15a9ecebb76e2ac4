/*
 * Each chunk either restores its tiles from its own save file or starts g.Generate on itself, and
 * writes its tiles back when unloaded outside the main scene. The canSave flag is off while loading or generating, so
 * Unload keeps the chunk alive until its tiles are complete. After a load finishes, or when
 * SetChunkTile is called with last set, saving is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Chunk : MonoBehaviour
{
    Generation g;
    public Tilemap chunk;
    public RuleTile[] Tiles;
    [HideInInspector] public Vector3Int Position;
    [HideInInspector] public List<int> TilesToSave;
    [Range(0, 100)] public int minStoneheight;
    [Range(0, 100)] public int maxStoneHeight;

    private string saveName;
    private bool canSave;
    private int newGame;

    void Start()
    {
        newGame = Load.NewGame;
        g = GameObject.FindGameObjectWithTag("Generation").GetComponent<Generation>();
        canSave = true;
        SetPosition();
        // The save path combines the slot number, SaveSystem1.MapPath and the chunk's "x,y" name.
        // With g.MainScene set, chunks always generate.
        if (System.IO.File.Exists(Application.persistentDataPath + "/mapData" + newGame + "/" + SaveSystem1.MapPath + "." + saveName) && !g.MainScene)
        {
            StartCoroutine(load());
        }
        else
        {
            generation();
        }
    }

    void SetPosition()
    {
        Vector2 size = GetComponent<BoxCollider2D>().size;
        size.x = g.size;
        size.y = g.size;
        GetComponent<BoxCollider2D>().size = size;
        Vector2 offset = GetComponent<BoxCollider2D>().offset;
        // Offsetting the collider by half its size makes it cover the chunk from its origin corner
        // instead of being centred on it.
        offset.x = g.size / 2;
        offset.y = g.size / 2;
        GetComponent<BoxCollider2D>().offset = offset;
        Position = new Vector3Int((int)transform.position.x, (int)transform.position.y, 0);
        saveName = Position.x + "," + Position.y;
    }

    public void Unload()
    {
        if (canSave)
        {
            if (!g.MainScene)
                Save();
            Destroy(gameObject);
        }
    }

    public void Save()
    {
        GetSaveList();
        SaveSystem1.SaveMap(this, saveName, newGame);
    }

    void GetSaveList()
    {
        TilesToSave = new List<int>();
        // Stores every cell as an x, y, tile-index triple, with -1 for an empty cell or a tile not
        // in Tiles. A chunk of size 16 gives 256 triples, or 768 ints.
        for (int x = 0; x < g.size; x++)
        {
            for (int y = 0; y < g.size; y++)
            {
                TilesToSave.Add(x);
                TilesToSave.Add(y);
                int tilesPlace = -1;
                for (int i = 0; i < Tiles.Length; i++)
                {
                    if (chunk.GetTile(new Vector3Int(x, y, 0)) == Tiles[i])
                    {
                        tilesPlace = i;
                    }
                }
                TilesToSave.Add(tilesPlace);
            }
        }
    }

    void generation()
    {
        canSave = false;
        StartCoroutine(g.Generate(this));
    }

    public IEnumerator load()
    {
        canSave = false;
        MapData data = SaveSystem1.LoadMap(saveName, newGame);
        TilesToSave = data.TilesToSave;
        int pos = 0;
        for (int i = 0; i < TilesToSave.Count; i += 3)
        {
            if (TilesToSave[i + 2] != -1)
            {
                chunk.SetTile(new Vector3Int(TilesToSave[i], TilesToSave[i + 1], 0), Tiles[TilesToSave[i + 2]]);
            }
            // Triples are written column by column, so yielding when x changes spreads the restore
            // over about one column per frame.
            if (pos != TilesToSave[i])
            {
                yield return null;
            }
            pos = TilesToSave[i];
        }
        canSave = true;
    }

    public void SetChunkTile(Vector3Int position, RuleTile tile, bool last)
    {
        if (last)
        {
            canSave = true;
            return;
        }
        // Callers pass world cells, and subtracting the chunk origin turns them into local cells.
        Vector3Int vec = position - Position;
        chunk.SetTile(vec, tile);
    }
}
