/*
 * Holds the world as tile ids per column, generated or read from the save file of the PlayerPrefs
 * slot, and draws into the tilemap only the columns near PlayerPos. SetTile redraws one cell and
 * rewrites the whole file; Start must run before Update, which needs world.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

public class ProceduralTiles : MonoBehaviour
{
    [SerializeField]
    private Tilemap tilemap;
    [SerializeField]
    private TileBase[] tiles;
    [SerializeField]
    private int height;
    [SerializeField]
    private int drawDistance;

    public Vector3 PlayerPos;

    private int[][] world;
    private int drawnFrom;
    private int drawnTo;

    private string SavePath => Path.Combine(Application.persistentDataPath, "save" + PlayerPrefs.GetInt("indexSave") + ".txt");

    private void Start()
    {
        // A new-game flag of 1 or a missing file generates 500 columns unless PlayerPrefs holds a
        // width, then saves the world at once.
        if (PlayerPrefs.GetInt("NewGame") == 1 || !File.Exists(SavePath))
        {
            Generate(PlayerPrefs.GetInt("width", 500));
            Save();
        }
        else
        {
            world = File.ReadAllLines(SavePath).Select(line => line.Split(' ').Select(int.Parse).ToArray()).ToArray();
        }
    }

    private void Update()
    {
        // PlayerPos.x 50.7 and drawDistance 30 give from 20 and to 81; only columns leaving or
        // entering that range are redrawn.
        int from = Mathf.Clamp((int)PlayerPos.x - drawDistance, 0, world.Length);
        int to = Mathf.Clamp((int)PlayerPos.x + drawDistance + 1, from, world.Length);
        for (int x = drawnFrom; x < drawnTo; x++)
        {
            if (x < from || x >= to)
            {
                DrawColumn(x, false);
            }
        }
        for (int x = from; x < to; x++)
        {
            if (x < drawnFrom || x >= drawnTo)
            {
                DrawColumn(x, true);
            }
        }
        drawnFrom = from;
        drawnTo = to;
    }

    public void SetTile(int tile, Vector2 pos)
    {
        Vector3Int cell = tilemap.WorldToCell(pos);
        if (cell.x < 0 || cell.x >= world.Length || cell.y < 0 || cell.y >= world[cell.x].Length || world[cell.x][cell.y] == tile)
        {
            return;
        }
        world[cell.x][cell.y] = tile;
        tilemap.SetTile(cell, tiles[tile]);
        Save();
    }

    public void DeleteTile(Vector2 pos)
    {
        SetTile(0, pos);
    }

    private void Generate(int width)
    {
        world = new int[width][];
        int surface = height / 2;
        for (int x = 0; x < width; x++)
        {
            // Random.Range(-1, 2) yields -1, 0 or 1, so the surface moves at most one row per
            // column, staying within 25 to 75.
            surface = Mathf.Clamp(surface + Random.Range(-1, 2), height / 4, height * 3 / 4);
            world[x] = new int[height];
            for (int y = 0; y <= surface; y++)
            {
                // A surface of 50 gives id 1 at row 50, id 2 at rows 47 to 49, id 3 below them,
                // and 0 above.
                world[x][y] = y == surface ? 1 : y > surface - 4 ? 2 : 3;
            }
        }
    }

    private void Save()
    {
        File.WriteAllLines(SavePath, world.Select(column => string.Join(" ", column)));
    }

    private void DrawColumn(int x, bool draw)
    {
        for (int y = 0; y < world[x].Length; y++)
        {
            tilemap.SetTile(new Vector3Int(x, y, 0), draw ? tiles[world[x][y]] : null);
        }
    }
}
