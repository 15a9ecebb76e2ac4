// Stand-in for the Unity engine's tilemaps (UnityEngine.Tilemaps.TileBase, Tile, Tilemap,
// TilemapRenderer) and the 2D extras' RuleTile: a tilemap keeps one tile per cell, and a tile is a
// named asset with a blank placeholder for its art.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        Dictionary<Vector3Int, TileBase> cells = new Dictionary<Vector3Int, TileBase>();

        public TileBase GetTile(Vector3Int position) => cells.TryGetValue(position, out var t) ? t : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) cells.Remove(position);
            else cells[position] = tile;
        }

        internal IEnumerable<Vector3Int> Cells => cells.Keys;
        internal override void OnCloned() { cells = new Dictionary<Vector3Int, TileBase>(cells); }
    }

    public class TilemapRenderer : Renderer
    {
        // The width and height of the cells in use.
        public Bounds bounds
        {
            get
            {
                var cells = GetComponent<Tilemap>().Cells.ToList();
                if (cells.Count == 0) return new Bounds();
                return new Bounds { size = new Vector3(cells.Max(c => c.x) - cells.Min(c => c.x) + 1, cells.Max(c => c.y) - cells.Min(c => c.y) + 1, 0) };
            }
        }
    }
}

public class RuleTile : UnityEngine.Tilemaps.TileBase { }
