// Stands in for the Unity engine, which is the host and is not here: objects and components, the
// frame loop with coroutines, scene loading, input, time, PlayerPrefs and Application, as far as
// the game's scripts call them, plus what the host side needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class GameObject
{
    public string name;
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    // Host side: finds an object of the loaded scene by name, active or not.
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value) => activeSelf = value;
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

// No parenting: localPosition is the position.
public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 eulerAngles;

    public Vector3 localPosition { get => position; set => position = value; }

    public void Translate(Vector3 translation) => position += translation;

    /// <summary>
    /// Angles simply add up, past 360 or below 0, unlike Unity, whose eulerAngles read back within
    /// 0 to 360.
    /// </summary>
    public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(string methodName) =>
        StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Methods).Invoke(this, null));

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            Engine.routines.Add((this, routine));
        }
    }
}

public class WaitForSeconds
{
    internal readonly float until;

    public WaitForSeconds(float seconds) => until = Time.time + seconds;
}

public class AsyncOperation
{
    internal int scene;
    public bool isDone { get; internal set; }
}

// Host side: the scenes by build index and the frame loop.
public static class Engine
{
    internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator body)> routines = new();
    internal static AsyncOperation loading;
    static readonly Dictionary<int, Action> scenes = new();
    static float fixedTime;

    public static int scene { get; private set; }

    public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

    public static void LoadScene(int buildIndex)
    {
        objects.Clear();
        routines.Clear();
        scene = buildIndex;
        scenes[buildIndex]();
    }

    // Forgets the scene, input, time and PlayerPrefs, as a new run of the game would.
    public static void Reset()
    {
        objects.Clear();
        routines.Clear();
        loading = null;
        fixedTime = Time.time = 0;
        Time.timeScale = 1;
        PlayerPrefs.values.Clear();
        Input.Reset();
        Application.quit = false;
    }

    public static void Frame(float seconds = 0.02f)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        // Only Start, FixedUpdate, Update and LateUpdate are ever called; unlike in Unity, Awake
        // and OnEnable never run.
        foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
        {
            CallAll("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
        }
        CallAll("Update");
        foreach ((MonoBehaviour owner, IEnumerator body) routine in routines.ToArray())
        {
            // A routine whose object is inactive is skipped and resumes when the object is
            // reactivated, unlike Unity, which stops coroutines when their object is deactivated.
            if (routine.owner.gameObject.activeSelf && !(routine.body.Current is WaitForSeconds wait && Time.time < wait.until) && !routine.body.MoveNext())
            {
                routines.Remove(routine);
            }
        }
        CallAll("LateUpdate");
        Input.EndFrame();
        if (loading != null)
        {
            LoadScene(loading.scene);
            loading.isDone = true;
            loading = null;
        }
    }

    internal static T[] Components<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();

    static void CallAll(string method)
    {
        foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
        {
            Call(behaviour, method);
        }
    }

    static void Call(MonoBehaviour behaviour, string method) => behaviour.GetType().GetMethod(method, Methods, Type.EmptyTypes)?.Invoke(behaviour, null);
}

public static class Time
{
    public static float timeScale = 1;
    public static float deltaTime;
    public static float time;
    public static float fixedDeltaTime = 0.02f;
}

public enum KeyCode { None, A, D, LeftArrow, RightArrow, Space, LeftShift, Escape }

// Input as the host side sets it: keys and buttons held, the mouse, one frame's scroll.
public static class Input
{
    static readonly HashSet<KeyCode> held = new(), down = new();
    static readonly bool[] buttons = new bool[3];
    public static Vector3 mousePosition;
    public static Vector2 mouseScrollDelta;

    public static void SetKey(KeyCode key, bool pressed)
    {
        if (!pressed)
        {
            held.Remove(key);
        }
        else if (held.Add(key))
        {
            down.Add(key);
        }
    }

    public static void SetMouseButton(int button, bool pressed) => buttons[button] = pressed;

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    public static bool GetMouseButton(int button) => buttons[button];

    /// <summary>
    /// The axis name is ignored, unlike Unity, which reads the named axis from its input settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) =>
        (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);

    internal static void EndFrame()
    {
        down.Clear();
        mouseScrollDelta = default;
    }

    internal static void Reset()
    {
        held.Clear();
        Array.Clear(buttons);
        mousePosition = default;
        EndFrame();
    }
}

public static class PlayerPrefs
{
    internal static readonly Dictionary<string, int> values = new();

    /// <summary>
    /// Values live only in memory, unlike Unity, which keeps PlayerPrefs on disk between runs.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int value) ? value : defaultValue;

    public static void SetInt(string key, int value) => values[key] = value;
}

public static class Application
{
    public static bool quit;
    static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Program");

    public static string persistentDataPath
    {
        get => Directory.CreateDirectory(dataPath).FullName;
        set => dataPath = value;
    }

    /// <summary>
    /// This only sets the flag, whereas Unity's Quit closes the player.
    /// </summary>
    public static void Quit() => quit = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    /// <summary>
    /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
}
