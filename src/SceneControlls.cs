/*
 * Toggles Time.timeScale: 0 becomes 1, and any other value becomes 0.
 */
using UnityEngine;

public class SceneControlls : MonoBehaviour
{
    public static void PauseGame()
    {
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
    }
}
