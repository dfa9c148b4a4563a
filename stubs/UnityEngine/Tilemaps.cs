// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
    }

    /// <summary>A grid of cells of size 1, counted from the tilemap's position.</summary>
    public class Tilemap : Behaviour
    {
        private Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile is null)
            {
                tiles.Remove(position);
            }
            else
            {
                tiles[position] = tile;
            }
        }

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);

        public void ClearAllTiles() => tiles.Clear();

        /// <summary>
        /// Adds the cell to the position without the transform's rotation, which Unity's Tilemap
        /// applies to cells.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y, cell.z);
    }

    /// <summary>Solid wherever its Tilemap has a tile.</summary>
    public class TilemapCollider2D : Collider2D
    {
        internal override bool OverlapsCircle(Vector2 point, float radius)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            Vector2 origin = transform.position;
            for (int x = (int)Math.Floor(point.x - radius - origin.x); x <= (int)Math.Floor(point.x + radius - origin.x); x++)
            {
                for (int y = (int)Math.Floor(point.y - radius - origin.y); y <= (int)Math.Floor(point.y + radius - origin.y); y++)
                {
                    Vector2 min = origin + new Vector2(x, y);
                    if (tilemap.HasTile(new Vector3Int(x, y)) && CircleMeetsBox(point, radius, min, min + new Vector2(1, 1)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal override bool Overlaps(Collider2D other) => false;
    }
}
