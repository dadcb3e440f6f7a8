/*
 * Drives the main menu. Button handlers show or hide panels and set flags that FixedUpdate reads
 * to slide the main camera toward one of three target transforms, keeping its z. Picking a save
 * slot writes the slot number and a new-game flag to PlayerPrefs, shows a loading icon and loads
 * scene index 1 asynchronously. The flags are independent, so when several are true each moves the
 * camera in turn within the same step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MenuSceneController : MonoBehaviour
{
    public GameObject SelectNewLoad;
    public GameObject SelectSavedLoad;
    public GameObject SelectWorldOptions;
    public string gameScene;
    public TMP_InputField widhtInput;

    public Transform SaveTarget;
    public Transform StartTarget;
    public Transform OptionsTarget;

    private bool moveToSave;
    private bool moveToStart;
    private bool moveToOptions;

    public GameObject loadIcon;

    void Start()
    {
        loadIcon.SetActive(false);
        // FixedUpdate does not run while timeScale is 0, so this keeps the camera slides working
        // when the menu opens.
        Time.timeScale = 1f;
    }
    void FixedUpdate()
    {
       if (moveToSave)
        {
            // MoveTowards moves at most 0.3 units per fixed step and lands exactly on the target
            // without overshooting; the target keeps the camera's current z.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(SaveTarget.position.x, SaveTarget.position.y, Camera.main.transform.position.z), 0.3f);
        }
       if(moveToStart)
        {
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(StartTarget.position.x, StartTarget.position.y, Camera.main.transform.position.z), 0.3f);
        }
        if (moveToOptions)
        {
            // The options slide steps 0.4 units, slightly faster than the save and start slides.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(OptionsTarget.position.x, OptionsTarget.position.y, Camera.main.transform.position.z), 0.4f);
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public  void NewGame()
    {
        SelectNewLoad.SetActive(true);
        moveToSave = true;
        moveToStart = false;
    }

    public void cancelNewGame()
    {
        SelectNewLoad.SetActive(false);
        SelectWorldOptions.SetActive(false);
        moveToStart = true;
        moveToSave = false;
    }

    public void LoadGame()
    {
        SelectSavedLoad.SetActive(true);
        moveToSave = true;
        moveToStart = false;
    }
    public void cancelLoadGame()
    {
        SelectSavedLoad.SetActive(false);
        moveToStart = true;
        moveToSave = false;
    }

    /// <summary>
    /// Leaves moveToSave as it is, so it still applies if set earlier.
    /// </summary>
    public void MoveToOptions()
    {
        moveToStart = false;
        moveToOptions = true;
    }
    public void BackFromOptions()
    {
        moveToStart = true;
        moveToOptions = false;
    }

    /// <summary>
    /// An index outside 1 to 3 writes nothing, so earlier PlayerPrefs values stay, and createGame
    /// still runs.
    /// </summary>
    public void NewGameSave(int index)
    {
        switch (index)
        {
            case 1:
                PlayerPrefs.SetInt("indexSave", 1);
                PlayerPrefs.SetInt("NewGame", 1);
                break;
            case 2:
                PlayerPrefs.SetInt("indexSave", 2);
                PlayerPrefs.SetInt("NewGame", 1);
                break;
            case 3:
                PlayerPrefs.SetInt("indexSave", 3);
                PlayerPrefs.SetInt("NewGame", 1);
                break;
        }
        createGame();
    }

    /// <summary>
    /// Writes NewGame 0 so the game scene loads the chosen slot instead of creating a new one; an
    /// index outside 1 to 3 leaves earlier values in place.
    /// </summary>
    public void LoadGameSave(int index)
    {
        switch (index)
        {
            case 1:
                PlayerPrefs.SetInt("indexSave", 1);
                PlayerPrefs.SetInt("NewGame", 0);
                break;
            case 2:
                PlayerPrefs.SetInt("indexSave", 2);
                PlayerPrefs.SetInt("NewGame", 0);
                break;
            case 3:
                PlayerPrefs.SetInt("indexSave", 3);
                PlayerPrefs.SetInt("NewGame", 0);
                break;
        }
        loadIcon.SetActive(true);
        StartCoroutine(LoadAsync(1));
    }

    public void createGame()
    {
        // The width is always 500; widhtInput is not read here.
        PlayerPrefs.SetInt("width", 500);
        loadIcon.SetActive(true);
        StartCoroutine(LoadAsync(1));
    }

    /// <summary>
    /// Yields once per frame until the load finishes; the coroutine does nothing further, and the
    /// new scene replaces this one.
    /// </summary>
    IEnumerator LoadAsync(int sceneIndex)
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneIndex);

        while (!asyncOperation.isDone)
        {
            yield return null;
        }
    }
}
