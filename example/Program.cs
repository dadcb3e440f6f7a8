// The start: the host side plays one session as a player would, through the scenes that Scenes
// builds and the engine stand-in in stubs/, and prints what the game's scripts made of each step.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

// Engine.LoadScene looks the builder up by index, so scenes must be registered first; an
// unregistered index throws KeyNotFoundException.
Scenes.Register();
Engine.LoadScene(0);
Console.WriteLine("Saves go to " + Application.persistentDataPath);
MenuSceneController menu = Get<MenuSceneController>("Menu");
// Each Step runs its action, then plays that many 0.02-second frames, so 50 frames are one second
// of game time at time scale 1.
Step("New Game", menu.NewGame, 50);
Step("cancel", menu.cancelNewGame, 50);
Step("Options", menu.MoveToOptions, 50);
Step("back", menu.BackFromOptions, 50);
Step("Load Game", menu.LoadGame, 50);
Step("cancel", menu.cancelLoadGame, 50);
Step("New Game in slot 1", () => menu.NewGameSave(1), 2);

// Engine.LoadScene empties the object list, so these references last only until the restart below;
// the tilemap is fetched again after it.
PlayerScript player = Get<PlayerScript>("Player");
Tilemap tilemap = Get<Tilemap>("World");
// A null action only plays frames: 200 of them give the player four seconds to drop from its start
// at (50, 100).
Step("land", null, 200);
// With the screen centre at (960, 540), x 1800 is 840 pixels right of the camera, about 7.8 units
// at 108 pixels per unit.
Step("walk right", () => { Input.mousePosition = new Vector3(1800, 540); Input.SetKey(KeyCode.D, true); }, 50);
Step("sprint", () => Input.SetKey(KeyCode.LeftShift, true), 50);
Step("stop", () => Release(KeyCode.D, KeyCode.LeftShift), 50);
Step("jump", () => Input.SetKey(KeyCode.Space, true), 8);
Step("release jump early", () => Release(KeyCode.Space), 4);
Step("land", null, 60);
Step("aim left", () => Input.mousePosition = new Vector3(100, 540), 1);
// Input.EndFrame clears the scroll after each frame, so every notch is read in one frame only; the
// four notches add up to -2.
foreach (int notch in new[] { 1, -1, -1, -1 })
{
    Step("scroll " + notch, () => Input.mouseScrollDelta = new Vector2(0, notch), 1);
}
// WorldToCell floors: a player at x 52.3 gives cell x 53.
Vector3Int placed = tilemap.WorldToCell(player.transform.position + new Vector3(1.5f, 0));
Step("place a block beside the player", () => Scenes.Click(0, placed), 1);
int column = placed.x - 3;
// This is the highest row of 0 to 99 with a tile in the column three cells left of the placed one;
// Last throws if that column has no tile drawn.
Vector3Int broken = new Vector3Int(column, Enumerable.Range(0, 100).Last(y => tilemap.GetTile(new Vector3Int(column, y, 0)) != null), 0);
Step("break a block", () => Scenes.Click(1, broken), 1);
Step("Equip", () => { Input.SetMouseButton(1, false); player.Equip(); }, 1);
Step("aim", () => Input.SetMouseButton(1, true), 5);
Step("shoot", () => Input.SetMouseButton(0, true), 1);
Step("the shot ends", () => Input.SetMouseButton(0, false), 35);
Step("release aim", () => Input.SetMouseButton(1, false), 1);
Step("Unequip", player.Unequip, 1);
Step("pause", () => Input.SetKey(KeyCode.Escape, true), 1);
// While Time.timeScale is 0, deltaTime is 0, so Time.time stands still and no FixedUpdate or
// physics step runs.
Step("hold D while paused", () => { Release(KeyCode.Escape); Input.SetKey(KeyCode.D, true); }, 20);
// Escape was released a step earlier, so this press counts as a fresh key-down.
Step("resume", () => { Release(KeyCode.D); Input.SetKey(KeyCode.Escape, true); }, 1);
Step("reposition", () => { Release(KeyCode.Escape); player.reposition(); }, 0);

Step("restart: main menu", () => Engine.LoadScene(0), 1);
menu = Get<MenuSceneController>("Menu");
Step("Load Game", menu.LoadGame, 50);
Step("Load Game from slot 1", () => menu.LoadGameSave(1), 3);
tilemap = Get<Tilemap>("World");
Console.WriteLine($"  placed block ({placed.x}, {placed.y}): {tilemap.GetTile(placed)?.name ?? "empty"}; broken ({broken.x}, {broken.y}): {tilemap.GetTile(broken)?.name ?? "empty"}");
Engine.LoadScene(0);
Step("Exit", Get<MenuSceneController>("Menu").ExitGame, 0);
Console.WriteLine("  quit: " + Application.quit);

void Step(string name, Action action, int frames)
{
    action?.Invoke();
    Scenes.Play(frames);
    Console.WriteLine($"{name}: scene {Engine.scene}, camera {Camera.main.transform.position}, time scale {Time.timeScale}");
    // The menu scene has no Player, so this branch returns before the game-scene lookups.
    if (Engine.scene == 0)
    {
        string shown = string.Join(" ", new[] { "SelectNewLoad", "SelectSavedLoad", "SelectWorldOptions", "LoadIcon" }.Where(panel => GameObject.Find(panel).activeSelf));
        Console.WriteLine($"  shown [{shown}], indexSave {PlayerPrefs.GetInt("indexSave")}, NewGame {PlayerPrefs.GetInt("NewGame")}, width {PlayerPrefs.GetInt("width")}");
        return;
    }
    Transform body = Get<Transform>("Player");
    Vector3Int cursor = Get<Tilemap>("World").WorldToCell(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    Console.WriteLine($"  player {body.position} velocity {body.GetComponent<Rigidbody2D>().velocity}, state {Animator.NameOf(body.GetComponent<Animator>().currentState)}, "
        + $"facing {body.localScale.x} ball sprite flipped {Get<SpriteRenderer>("MetalBallSprite").flipX}, hand shown {GameObject.Find("Hand").activeSelf}");
    // The slot is the selector's x, matched exactly in posHotBar, plus one: x -120 gives slot 2,
    // and an x not in the list gives 0.
    Console.WriteLine($"  hotbar slot {Array.IndexOf(body.GetComponent<PlayerScript>().posHotBar, Get<Transform>("HotBarSelector").localPosition.x) + 1}, "
        + $"tile at cursor ({cursor.x}, {cursor.y}) {Get<Tilemap>("World").GetTile(cursor)?.name ?? "empty"}, ball {Get<Transform>("MetalBall").position} "
        + $"animator speed {Get<Animator>("MetalBall").speed}, cube z {Get<Transform>("Cube").eulerAngles.z}, capture camera {Get<Transform>("Capture Camera").position}");
}

void Release(params KeyCode[] keys)
{
    foreach (KeyCode key in keys)
    {
        Input.SetKey(key, false);
    }
}

T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
