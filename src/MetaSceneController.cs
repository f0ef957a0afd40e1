/*
 * Persistent scene switcher that starts async loads of the level, the main menu or the current
 * scene. It reports through IsLevelClosing whether a load is in progress. Each start sets the
 * flag, and Update clears it once the operation is done, also restoring the system sleep setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MetaSceneController : Singleton<MetaSceneController>
{
    private AsyncOperation currentOperation;

    public static bool LevelIsBeingLoaded = false;

    private static bool isInDontDestroy;

    public bool IsLevelClosing
    {
        get;
        set;
    }

    private Scenes currentScene;

    public Scenes CurrentScene
    {
        get { return this.currentScene; }
    }

    protected void Start()
    {
        // A static flag, so DontDestroyOnLoad is applied only once per run.
        if (!isInDontDestroy)
        {
            DontDestroyOnLoad(this.gameObject);
            isInDontDestroy = true;
        }
    }

    void Update()
    {
        if (currentOperation != null)
        {
            if (currentOperation.isDone)
            {
                this.IsLevelClosing = false;
                currentOperation = null;

                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
        else
        {
            // With no pending load, the flag is cleared every frame.
            IsLevelClosing = false;
        }
    }

    public void RestartScene()
    {
        this.IsLevelClosing = true;

        this.currentOperation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    public void StartLevelScene(string levelName)
    {
        this.StartLevelScene(LevelsManager.LevelGroups.GetLevel(levelName));
        LevelIsBeingLoaded = false;
    }

    public void StartLevelScene(Level levelData)
    {
        // Stored statically before the load so the Level scene can read which level to build.
        SceneController.Level = levelData;

        this.IsLevelClosing = true;
        this.currentScene = Scenes.Level;

        this.currentOperation = SceneManager.LoadSceneAsync("Level");
    }

    public void StartMainMenuScene()
    {
        this.IsLevelClosing = true;
        this.currentScene = Scenes.MainMenu;

        this.currentOperation = SceneManager.LoadSceneAsync("MainMenu");
    }
}
