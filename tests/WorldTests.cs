/*
 * Checks world-level behaviour: tile drawing around the player, ignored edits outside the world
 * bounds, the capture camera's pixel snapping, and the metal ball and cube motion in scene 1.
 * Tests either start a full game or load scene 1 directly and step frames or physics before
 * asserting.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    [Fact]
    public void DrawingFollowsThePlayer()
    {
        StartGame();
        Assert.NotNull(Tiles.GetTile(new Vector3Int(80, 0, 0)));
        Assert.Null(Tiles.GetTile(new Vector3Int(81, 0, 0)));
        Player.transform.position = new Vector3(200, 70);
        Scenes.Play(2);
        Assert.NotNull(Tiles.GetTile(new Vector3Int(230, 0, 0)));
        // With the player at x 200, columns 170 to 230 stay drawn, so 169 and the starting columns
        // near 50 are cleared.
        Assert.Null(Tiles.GetTile(new Vector3Int(169, 0, 0)));
        Assert.Null(Tiles.GetTile(new Vector3Int(50, 0, 0)));
    }

    [Fact]
    public void EditsOutsideTheWorldChangeNothing()
    {
        StartGame();
        ProceduralTiles world = GameObject.Find("World").GetComponent<ProceduralTiles>();
        string[] saved = File.ReadAllLines(SavePath(1));
        // Each point lies half a unit outside the world on one side: x below 0 or above 500, y
        // below 0 or above 100.
        foreach (Vector2 outside in new[] { new Vector2(-0.5f, 10), new Vector2(500.5f, 10), new Vector2(50, -0.5f), new Vector2(50, 100.5f) })
        {
            world.SetTile(2, outside);
            Assert.Null(Tiles.GetTile(Tiles.WorldToCell(outside)));
        }
        // Comparing the save file before and after shows that ignored edits are not written.
        Assert.Equal(saved, File.ReadAllLines(SavePath(1)));
    }

    [Theory]
    [InlineData(10.5f, 3.3f, 10 + 13 / 27f, 3 + 8 / 27f)]
    [InlineData(-10.5f, -3.3f, -10 - 13 / 27f, -3 - 8 / 27f)]
    public void CaptureCameraSnapsToPixelStepsTowardZero(float x, float y, float snappedX, float snappedY)
    {
        Engine.LoadScene(1);
        Camera.main.transform.position = new Vector3(x, y, -10);
        Engine.Frame();
        Vector3 capture = GameObject.Find("Capture Camera").transform.position;
        Assert.Equal(snappedX, capture.x, 4);
        Assert.Equal(snappedY, capture.y, 4);
    }

    [Fact]
    public void MetalBallMovesTowardItsTrackPointAndStops()
    {
        Engine.LoadScene(1);
        Transform ball = GameObject.Find("MetalBall").transform;
        Scenes.Play(50);
        // After 50 steps the ball is at x 42, two units from 40.
        Assert.Equal(40 + 2 * 1f, ball.position.x, 3);
        Assert.Equal(1.5f, ball.GetComponent<Animator>().speed);
        Scenes.Play(200);
        Assert.Equal(GameObject.Find("TrackPoint").transform.position, ball.position);
    }

    [Fact]
    public void CubeTurnsAQuarterDegreeEachPhysicsStep()
    {
        Engine.LoadScene(1);
        Scenes.Play(40);
        // 40 steps at 0.25 degrees each turn the cube 10 degrees.
        Assert.Equal(40 * 0.25f, GameObject.Find("Cube").transform.eulerAngles.z, 4);
    }
}
