/*
 * Declares the win once the spawner has nothing left, is not respawning and no shape is alive: it
 * marks the level completed, raises the static and inspector win events, and shows the
 * game-completed screen at most once.
 */
using UnityEngine;
using UnityEngine.Events;

public class VictoryController : Singleton<VictoryController>
{
    [SerializeField]UnityEvent winEvent;
    GameObject[] shapeCollection;
    static UnityEvent onLevelClear;
    /// <summary>
    /// Created on first access; InvokeWin checks the field, so a win with no listeners does not
    /// create it.
    /// </summary>
    public static UnityEvent OnLevelClear { get { return onLevelClear ?? (onLevelClear = new UnityEvent()); } }
    [SerializeField]ShapeSpawner shapeSpawner;
    public bool IsVictorious { get; set; }
    [SerializeField]GameObject completedScreen;


    void Start()
    {
        // Game over deactivates this object, so Update stops checking for a win.
        GameOverController.OnGameOver.AddListener(() => gameObject.SetActive(false));
        IsVictorious = false;
    }


    public void InvokeWin()
    {
        if (SceneController.Level != null)
            LevelsManager.MarkAsCompleted(SceneController.Level.UniqueName);

        if (onLevelClear != null)
            onLevelClear.Invoke();
        winEvent.Invoke();
        IsVictorious = true;
        enabled = false;
    }


    void Update()
    {
        if (shapeSpawner.NoShapesLeftToSpawn &&
            !shapeSpawner.RespawningShape &&
            !SceneController.IsShapeAliveInScene())
        {            
            
            InvokeWin();
            // Runs after InvokeWin has marked this level, so it counts toward 100%; the
            // GAME_COMPLETED pref keeps the screen from showing again.
            if (PlayerPrefs.GetInt("GAME_COMPLETED", 0) == 0 &&
                LevelsManager.GetCompletedPercent() == 100)
            {
                completedScreen.SetActive(true);
                PlayerPrefs.SetInt("GAME_COMPLETED", 1);
            }
            enabled = false;
        }        
    }
}
