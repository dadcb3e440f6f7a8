using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program anew at the main menu, with its saves in a folder of its own.
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Scenes.Register();
        Engine.LoadScene(0);
    }

    protected static MenuSceneController Menu => GameObject.Find("Menu").GetComponent<MenuSceneController>();
    protected static GameObject Player => GameObject.Find("Player");
    protected static Tilemap Tiles => GameObject.Find("World").GetComponent<Tilemap>();
    protected static string State => Animator.NameOf(Player.GetComponent<Animator>().currentState);

    protected static string SavePath(int slot) => Path.Combine(Application.persistentDataPath, "save" + slot + ".txt");

    protected static int SavedTile(Vector3Int cell) => int.Parse(File.ReadAllLines(SavePath(1))[cell.x].Split(' ')[cell.y]);

    // Loads slot 1 holding a flat world, ground up to row 59, and plays the given frames.
    protected static void StartGame(int frames = 200)
    {
        File.WriteAllLines(SavePath(1), Enumerable.Repeat(string.Join(" ", Enumerable.Range(0, 100).Select(y => y < 60 ? 3 : 0)), 500));
        Menu.LoadGameSave(1);
        Scenes.Play(frames);
    }

    protected static float StepX()
    {
        float x = Player.transform.position.x;
        Scenes.Play(1);
        return Player.transform.position.x - x;
    }
}
