/*
 * Fills the game's tilemap Map at Start: one column a cell, as high as Generation's Perlin heights
 * with the same seed, dirt on top of stone. MapPosition is the world position of the map's cell
 * (0,0), so a world cell minus MapPosition is a map cell.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ProceduralGeneration : MonoBehaviour
{
    public Generation g;
    public Tilemap Map;
    public RuleTile dirt;
    public RuleTile stone;
    public int width;
    public int depth;
    public int dirtDepth;
    [HideInInspector] public Vector3 MapPosition;

    void Start()
    {
        MapPosition = new Vector3(-width / 2, -depth, 0);
        Map.transform.position = MapPosition;

        for (int x = 0; x < width; x++)
        {
            int height = Mathf.RoundToInt(g.heightValue * Mathf.PerlinNoise((x + MapPosition.x) / g.smoothness, g.seed));
            height += g.extraHeight;
            int top = height - (int)MapPosition.y;
            for (int y = 0; y < top; y++)
            {
                Map.SetTile(new Vector3Int(x, y, 0), y < top - dirtDepth ? stone : dirt);
            }
        }
    }
}
