/*
 * Drives the player through simulated input and physics steps and asserts on position, velocity,
 * animator state, hotbar selection, tile edits, saved data and time scale. Each fact starts a game
 * through the shared base and then alternates input changes with Scenes.Play steps, reading the
 * results back from the player object, the scene and the save. Many expected values are written as
 * a speed times a 0.02 step so the arithmetic stays visible in the assertion.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    PlayerScript Script => Player.GetComponent<PlayerScript>();

    [Fact]
    public void HorizontalAxisAcceleratesInTheAirAndOnTheGroundSprintsAndDeceleratesOnATurn()
    {
        StartGame(3);
        Input.SetKey(KeyCode.D, true);
        // One air step at acceleration 20 gives speed 20 * 0.02 = 0.4, which moves 0.4 * 0.02 =
        // 0.008.
        Assert.Equal(20 * 0.02f * 0.02f, StepX(), 4);
        Input.SetKey(KeyCode.D, false);
        // These 200 steps let the player land, so the next assertion sees the ground acceleration
        // of 40, moving 0.016 in one step.
        Scenes.Play(200);
        Input.SetKey(KeyCode.RightArrow, true);
        Assert.Equal(40 * 0.02f * 0.02f, StepX(), 4);
        Scenes.Play(20);
        // After 20 more steps the speed has reached the walking cap of 5, or 0.1 per step.
        Assert.Equal(5 * 0.02f, StepX(), 4);
        Input.SetKey(KeyCode.LeftShift, true);
        Scenes.Play(20);
        Assert.Equal(9 * 0.02f, StepX(), 4);
        Input.SetKey(KeyCode.RightArrow, false);
        Input.SetKey(KeyCode.A, true);
        // Reversing cuts the speed by 60 * 0.02 = 1.2 in one step, so 9 becomes 7.8 and the player
        // moves 0.156, still rightward.
        Assert.Equal((9 - 60 * 0.02f) * 0.02f, StepX(), 4);
    }

    [Fact]
    public void JumpLaunchesFromTheGroundAndAnEarlyReleaseCutsTheRise()
    {
        StartGame();
        float ground = Player.transform.position.y;
        float full = JumpPeak(40);
        // Both jumps must land back on the ground within the 150 steps, so the second jump starts
        // from the same height as the first.
        Assert.Equal(ground, Player.transform.position.y, 3);
        float cut = JumpPeak(3);
        Assert.Equal(ground, Player.transform.position.y, 3);
        Assert.InRange(full - ground, 3f, 3.5f);
        // A jump held for 3 steps must still rise at least 0.1 but peak at least one unit below
        // the full jump.
        Assert.InRange(cut - ground, 0.1f, full - ground - 1);
    }

    /// <summary>
    /// Holds Space for the first heldSteps of 150 steps and returns the highest y seen, so a peak
    /// only counts if it is above y = 0.
    /// </summary>
    static float JumpPeak(int heldSteps)
    {
        float peak = 0;
        for (int step = 0; step < 150; step++)
        {
            Input.SetKey(KeyCode.Space, step < heldSteps);
            Scenes.Play(1);
            peak = Math.Max(peak, Player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void GroundRaysFromTheCentreOrACornerHitOnlyTheJumpLayer()
    {
        StartGame();
        Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
        // With gravity off the player hangs at y 150, and only the jump can change its vertical
        // velocity.
        body.gravityScale = 0;
        Input.SetKey(KeyCode.Space, true);
        // Centre and -0.4 offsets sit under the player and count as ground, 0.7 lies outside the
        // rays, and layer 0 is never ground even under the centre.
        foreach ((float offset, int layer, bool grounded) in new[] { (0f, Scenes.GroundLayer, true), (-0.4f, Scenes.GroundLayer, true), (0.7f, Scenes.GroundLayer, false), (0f, 0, false) })
        {
            GameObject platform = new GameObject("Platform") { layer = layer };
            // The box is 1 high, so its top edge is at 149.1, below the player.
            platform.transform.position = new Vector3(50 + offset, 148.6f);
            platform.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 1);
            Player.transform.position = new Vector3(50, 150);
            body.velocity = default;
            Scenes.Play(1);
            Assert.Equal(grounded ? 8 : 0, body.velocity.y);
            // Disabling the platform keeps it from being hit in the next case.
            platform.SetActive(false);
        }
    }

    [Fact]
    public void AnimationStateFollowsAirSpeedDirectionFacingAndSprint()
    {
        StartGame(3);
        Assert.Equal("JumpDown", State);
        Scenes.Play(200);
        Assert.Equal("Idle", State);
        // Idle must have been held for over 0.5 s rather than restarted every frame.
        Assert.True(Time.time - Player.GetComponent<Animator>().stateStart > 0.5f);
        // The mouse sits either right (x 1800) or left (x 100) of the player; moving toward the
        // mouse gives Walk or Run, moving away gives the Reverse states, and Shift selects Run.
        foreach ((float mouseX, KeyCode key, bool sprint, string state) in new[] { (1800f, KeyCode.D, false, "Walk"), (1800f, KeyCode.D, true, "Run"), (100f, KeyCode.D, false, "ReverseWalk"),
            (100f, KeyCode.D, true, "ReverseRun"), (100f, KeyCode.A, false, "Walk"), (100f, KeyCode.A, true, "Run"), (1800f, KeyCode.A, false, "ReverseWalk"), (1800f, KeyCode.A, true, "ReverseRun") })
        {
            Input.mousePosition = new Vector3(mouseX, 540);
            Input.SetKey(key, true);
            Input.SetKey(KeyCode.LeftShift, sprint);
            Scenes.Play(1);
            Assert.Equal(state, State);
            Input.SetKey(key, false);
        }
        Input.SetKey(KeyCode.Space, true);
        Scenes.Play(3);
        Assert.Equal("JumpUp", State);
        Input.SetKey(KeyCode.Space, false);
        Scenes.Play(3);
        Assert.Equal("JumpMax", State);
    }

    [Fact]
    public void MouseLeftOfThePlayerFlipsBodyAndBall()
    {
        StartGame();
        SpriteRenderer ball = GameObject.Find("MetalBallSprite").GetComponent<SpriteRenderer>();
        Input.mousePosition = new Vector3(100, 540);
        Scenes.Play(1);
        Assert.True(Player.transform.localScale.x == -1 && ball.flipX);
        Input.mousePosition = new Vector3(1800, 540);
        Scenes.Play(1);
        Assert.True(Player.transform.localScale.x == 1 && !ball.flipX);
    }

    [Fact]
    public void ScrollPicksHotbarSlotsWrappingBothWays()
    {
        StartGame();
        Transform selector = GameObject.Find("HotBarSelector").transform;
        // The selector starts on slot 9, index 8, because posHotBar is indexed from slot minus 1.
        Assert.Equal(Script.posHotBar[8], selector.localPosition.x);
        // Scrolling up from slot 9 wraps to 1, and scrolling down from 1 wraps back to 9.
        foreach ((int scroll, int slot) in new[] { (1, 1), (1, 2), (-1, 1), (-1, 9) })
        {
            Input.mouseScrollDelta = new Vector2(0, scroll);
            Scenes.Play(1);
            Assert.Equal(Script.posHotBar[slot - 1], selector.localPosition.x);
        }
    }

    [Fact]
    public void LeftButtonPlacesEachSlotsTileIdAndSavesIt()
    {
        StartGame();
        int[] ids = { 1, 2, 3, 4, 5, 7, 16, 13, 15 };
        for (int slot = 1; slot <= 9; slot++)
        {
            // One scroll per pass moves the selection from slot 9 to slot 1 first, keeping the
            // selected slot equal to the loop variable.
            Input.mouseScrollDelta = new Vector2(0, 1);
            Scenes.Play(1);
            Vector3Int cell = new Vector3Int(45 + slot, 62, 0);
            Scenes.Click(0, cell);
            Assert.Equal("tile" + ids[slot - 1], Tiles.GetTile(cell).name);
            // The save stores the same id as the placed tile's name.
            Assert.Equal(ids[slot - 1], SavedTile(cell));
        }
    }

    [Fact]
    public void RightButtonBreaksTheBlockAndSavesIt()
    {
        StartGame();
        Vector3Int cell = new Vector3Int(52, 59, 0);
        Scenes.Click(1, cell);
        Assert.Null(Tiles.GetTile(cell));
        // A broken block is saved as 0.
        Assert.Equal(0, SavedTile(cell));
    }

    [Fact]
    public void EquippedTheButtonsAimAndShootInsteadOfEditing()
    {
        StartGame();
        Vector3Int cell = new Vector3Int(52, 59, 0);
        Script.Equip();
        Assert.True(GameObject.Find("Hand").activeSelf);
        Scenes.PointAt(new Vector3(52.5f, 59.5f));
        Input.SetMouseButton(1, true);
        Scenes.Play(1);
        Assert.Equal("Aim", State);
        Input.SetMouseButton(0, true);
        Scenes.Play(1);
        Assert.Equal("Shoot", State);
        Input.SetMouseButton(0, false);
        // Standard output is redirected so the shot's message can be captured, and it is restored
        // before the assertions that could fail.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Scenes.Play(30);
        Assert.Equal("Shoot", State);
        // The shot is still playing after 30 steps, and nothing has been printed yet.
        Assert.Empty(log.ToString());
        Scenes.Play(2);
        Console.SetOut(console);
        Assert.Equal("Aim", State);
        Assert.Equal("dispare!", log.ToString().Trim());
        // While equipped, the clicks on the targeted cell leave its block in place.
        Assert.NotNull(Tiles.GetTile(cell));
        Script.Unequip();
        Assert.False(GameObject.Find("Hand").activeSelf);
    }

    [Fact]
    public void PauseKeyStopsTimeAndTheSameKeyResumes()
    {
        StartGame();
        Input.SetKey(KeyCode.Escape, true);
        Scenes.Play(1);
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(0, Time.timeScale);
        Vector3 paused = Player.transform.position;
        Input.SetKey(KeyCode.D, true);
        Scenes.Play(20);
        // With time scale 0, holding D for 20 steps must not move the player.
        Assert.Equal(paused, Player.transform.position);
        Input.SetKey(KeyCode.Escape, true);
        Scenes.Play(5);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Player.transform.position.x > paused.x);
    }

    [Fact]
    public void RepositionRespawnsThePlayer()
    {
        StartGame();
        Input.SetKey(KeyCode.D, true);
        Scenes.Play(20);
        Script.reposition();
        // Reposition puts the player at (50, 100) whatever its previous position.
        Assert.Equal(new Vector3(50, 100), Player.transform.position);
    }
}
