/*
 * Drives the main menu on a fresh menu scene built by GameTest and checks which panels show, where
 * the main camera ends, what PlayerPrefs hold and what the save files contain.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Every component is compared exactly, so the camera has to land on the target, z -10
    /// included.
    /// </summary>
    static void AssertCameraAt(Transform target) => Assert.Equal(new Vector3(target.position.x, target.position.y, -10), Camera.main.transform.position);

    [Fact]
    public void NewGameShowsItsPanelAndGlidesToSaveTargetAndCancelGoesBack()
    {
        Menu.NewGame();
        Scenes.Play(1);
        // One frame is 0.02 seconds, so moving 0.3 units in it is a pace of 15 units per second
        // toward SaveTarget at x 12.
        Assert.Equal(0.3f, Camera.main.transform.position.x, 4);
        Scenes.Play(50);
        Assert.True(Menu.SelectNewLoad.activeSelf);
        AssertCameraAt(Menu.SaveTarget);
        // Turning the options panel on checks that cancelNewGame hides it too.
        Menu.SelectWorldOptions.SetActive(true);
        Menu.cancelNewGame();
        Scenes.Play(50);
        Assert.False(Menu.SelectNewLoad.activeSelf || Menu.SelectWorldOptions.activeSelf);
        AssertCameraAt(Menu.StartTarget);
    }

    [Fact]
    public void LoadGameShowsItsPanelAndGlidesToSaveTargetAndCancelGoesBack()
    {
        Menu.LoadGame();
        Scenes.Play(50);
        Assert.True(Menu.SelectSavedLoad.activeSelf);
        AssertCameraAt(Menu.SaveTarget);
        Menu.cancelLoadGame();
        Scenes.Play(50);
        Assert.False(Menu.SelectSavedLoad.activeSelf);
        AssertCameraAt(Menu.StartTarget);
    }

    [Fact]
    public void OptionsGlideToOptionsTargetAndBack()
    {
        Menu.MoveToOptions();
        Scenes.Play(50);
        AssertCameraAt(Menu.OptionsTarget);
        Menu.BackFromOptions();
        Scenes.Play(50);
        AssertCameraAt(Menu.StartTarget);
    }

    [Fact]
    public void NewGameSaveGeneratesAWorldAndSavesItToTheSlot()
    {
        Menu.NewGameSave(2);
        Assert.True(Menu.loadIcon.activeSelf);
        Assert.Equal((2, 1, 500), (PlayerPrefs.GetInt("indexSave"), PlayerPrefs.GetInt("NewGame"), PlayerPrefs.GetInt("width")));
        // Engine.Frame swaps in a scene requested with SceneManager.LoadSceneAsync only at a
        // frame's end, and the new scene's Start runs on the following frame, hence more than one
        // frame here.
        Scenes.Play(3);
        Assert.Equal(1, Engine.scene);
        string[] columns = File.ReadAllLines(SavePath(2));
        Assert.Equal(500, columns.Length);
        int[] column = columns[50].Split(' ').Select(int.Parse).ToArray();
        int surface = System.Array.FindLastIndex(column, id => id != 0);
        // The generator keeps the surface between rows 25 and 75.
        Assert.InRange(surface, 1, 99);
        Assert.Equal(1, column[surface]);
        Assert.Equal("tile1", Tiles.GetTile(new Vector3Int(50, surface, 0)).name);
        Assert.Null(Tiles.GetTile(new Vector3Int(50, surface + 1, 0)));
    }

    [Fact]
    public void LoadGameSaveLoadsTheSlotWithItsEdits()
    {
        Menu.NewGameSave(1);
        Scenes.Play(3);
        // The point (50.5, 99.5) falls in cell (50, 99), the top row, which a generated world
        // leaves empty.
        GameObject.Find("World").GetComponent<ProceduralTiles>().SetTile(4, new Vector2(50.5f, 99.5f));
        string[] saved = File.ReadAllLines(SavePath(1));
        Engine.LoadScene(0);
        Menu.LoadGameSave(1);
        Assert.True(Menu.loadIcon.activeSelf);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("indexSave"), PlayerPrefs.GetInt("NewGame")));
        Scenes.Play(3);
        Assert.Equal("tile4", Tiles.GetTile(new Vector3Int(50, 99, 0)).name);
        // Loading an existing slot reads the file without writing it, so its lines stay as saved.
        Assert.Equal(saved, File.ReadAllLines(SavePath(1)));
    }

    [Fact]
    public void ExitGameQuits()
    {
        Menu.ExitGame();
        Assert.True(Application.quit);
    }
}
