// Stands in for the Unity engine's tilemaps and scene manager, Unity.Mathematics, and the UI,
// TextMeshPro and Visual Scripting names that the scripts use, only as far as they call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.loading = new AsyncOperation { scene = sceneBuildIndex };
    }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase
    {
        public string name;
    }

    // Blank placeholder art: a tile with a name and no sprite.
    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> cells = new();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                cells.Remove(position);
            }
            else
            {
                cells[position] = tile;
            }
        }

        public TileBase GetTile(Vector3Int position) => cells.GetValueOrDefault(position);

        public Vector3Int WorldToCell(Vector3 position) => new Vector3Int((int)MathF.Floor(position.x), (int)MathF.Floor(position.y), 0);
    }

    public class TilemapCollider2D : Collider2D
    {
        internal override bool Contains(Vector2 point)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            return tilemap.GetTile(tilemap.WorldToCell(point)) != null;
        }
    }
}

namespace UnityEngine.UI { }

namespace UnityEngine.UIElements { }

namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour { }
}

namespace Unity.VisualScripting
{
    public enum MouseButton { Left, Right, Middle }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float floor(float x) => MathF.Floor(x);

        public static float ceil(float x) => MathF.Ceiling(x);
    }
}
