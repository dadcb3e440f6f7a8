// Does the engine's part: builds the two scenes in code with the values a scene file would hold,
// registers them by build index, and runs frames with the main camera kept over the player.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;

public static class Scenes
{
    /// <summary>
    /// The world object sits on this layer, and the player's jump mask is 1 &lt;&lt; 8 = 256, so
    /// Physics2D.Raycast tests only this layer's colliders.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// Build index 0 is the menu and 1 is the game, the indices that Program and the tests load.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, BuildMenu);
        Engine.RegisterScene(1, BuildGame);
    }

    // Sets a serialized field, as the engine's scene loader does.
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// After every frame the camera is put over the player at z -10, overriding any position the
    /// scene's scripts gave it in that frame; the menu has no Player, so its camera is left alone.
    /// </summary>
    public static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            // The player is looked up again each frame because a frame can end by loading a new
            // scene.
            GameObject player = GameObject.Find("Player");
            if (player != null)
            {
                Camera.main.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -10);
            }
        }
    }

    // Puts the mouse over a world point, as seen by the main camera.
    public static void PointAt(Vector3 world)
    {
        Camera camera = Camera.main;
        // This inverts Camera.ScreenToWorldPoint: 1080 / (2 × 5) = 108 pixels per unit, so a point
        // one unit right of the camera lands at x 960 + 108 = 1068.
        float pixelsPerUnit = camera.pixelHeight / (2 * camera.orthographicSize);
        Input.mousePosition = new Vector3(camera.pixelWidth / 2f + (world.x - camera.transform.position.x) * pixelsPerUnit,
            camera.pixelHeight / 2f + (world.y - camera.transform.position.y) * pixelsPerUnit);
    }

    // Points at a cell and presses a mouse button for one frame.
    public static void Click(int button, Vector3Int cell)
    {
        // Aiming at the cell's centre means the flooring in WorldToCell gives back the same cell.
        PointAt(new Vector3(cell.x + 0.5f, cell.y + 0.5f));
        Input.SetMouseButton(button, true);
        Play(1);
        Input.SetMouseButton(button, false);
    }

    /// <summary>
    /// Engine.Components skips an inactive object, so its scripts get no Start or Update, yet
    /// GameObject.Find still returns it.
    /// </summary>
    static GameObject Create(string name, float x, float y, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        gameObject.SetActive(active);
        return gameObject;
    }

    static void BuildMenu()
    {
        GameObject mainCamera = Create("Main Camera", 0, 0);
        // Camera.main finds the camera by this tag.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>().transform.position.z = -10;
        MenuSceneController menu = Create("Menu", 0, 0).AddComponent<MenuSceneController>();
        menu.SelectNewLoad = Create("SelectNewLoad", 0, 0, false);
        menu.SelectSavedLoad = Create("SelectSavedLoad", 0, 0, false);
        menu.SelectWorldOptions = Create("SelectWorldOptions", 0, 0, false);
        menu.widhtInput = Create("WidthInput", 0, 0).AddComponent<TMP_InputField>();
        menu.loadIcon = Create("LoadIcon", 0, 0, false);
        // These are the menu camera's targets; the tests expect the camera to end at each of them
        // with z -10.
        menu.StartTarget = Create("StartTarget", 0, 0).transform;
        menu.SaveTarget = Create("SaveTarget", 12, 0).transform;
        menu.OptionsTarget = Create("OptionsTarget", 0, -9).transform;
    }

    static void BuildGame()
    {
        GameObject mainCamera = Create("Main Camera", 50, 100);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraScript>().captureCam = Create("Capture Camera", 0, 0).AddComponent<Camera>();

        GameObject world = Create("World", 0, 0);
        world.layer = GroundLayer;
        ProceduralTiles procedural = world.AddComponent<ProceduralTiles>();
        // Set writes private serialized fields by reflection; a misspelt field name makes GetField
        // return null and the call throws.
        Set(procedural, "tilemap", world.AddComponent<Tilemap>());
        world.AddComponent<TilemapCollider2D>();
        // The array has 17 entries indexed by tile id: id 0 maps to null, so drawing it clears the
        // cell, and ids 1 to 16 get the names tile1 to tile16 that the tests read back.
        Set(procedural, "tiles", Enumerable.Range(0, 17).Select(id => id == 0 ? null : new Tile { name = "tile" + id }).ToArray<TileBase>());
        Set(procedural, "height", 100);
        Set(procedural, "drawDistance", 30);

        // The player is placed above the terrain, whose generated top row stays at most 75 for a
        // height of 100.
        GameObject player = Create("Player", 50, 100);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.8f);
        player.AddComponent<Animator>();
        PlayerScript script = player.AddComponent<PlayerScript>();
        Set(script, "worldGen", world);
        Set(script, "JumpKeyCode", KeyCode.Space);
        Set(script, "sprintKeyCode", KeyCode.LeftShift);
        Set(script, "pauseMenuButton", KeyCode.Escape);
        Set(script, "speed", 5f);
        Set(script, "sprintSpeed", 9f);
        Set(script, "walkAcceleration", 40f);
        Set(script, "groundDeceleration", 60f);
        Set(script, "airAcceleration", 20f);
        Set(script, "airDeceleration", 10f);
        Set(script, "jumpHeight", 8f);
        Set(script, "extendRayCast", 0.2f);
        Set(script, "layerForJump", (LayerMask)(1 << GroundLayer));
        Set(script, "handObject", Create("Hand", 50, 100, false));
        Set(script, "MetalBall", Create("MetalBallSprite", 50, 100).AddComponent<SpriteRenderer>());
        // These are nine x positions, 40 apart, which Program matches the selector against to
        // print the hotbar slot.
        script.SelectHotBar = Create("HotBarSelector", 0, -200);
        script.posHotBar = new float[] { -160, -120, -80, -40, 0, 40, 80, 120, 160 };

        GameObject ball = Create("MetalBall", 40, 90);
        ball.AddComponent<Animator>();
        MetalBallScript ballScript = ball.AddComponent<MetalBallScript>();
        Set(ballScript, "trackPoint", Create("TrackPoint", 46, 90).transform);
        Set(ballScript, "speed", 2f);
        Set(ballScript, "speedAnimation", 1.5f);
        Create("Cube", 56, 90).AddComponent<animatorCube>();
    }
}
