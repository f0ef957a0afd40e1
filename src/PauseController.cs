/*
 * Pauses and resumes the game by setting Time.timeScale to 0 or 1 and raising the matching event.
 * The Escape key toggles between the two.
 */
using UnityEngine;
using UnityEngine.Events;

public class PauseController : Singleton<PauseController>
{
    private bool isPaused;

    [SerializeField]
    private UnityEvent pauseEvent;

    [SerializeField]
    private UnityEvent unPauseEvent;

    public bool IsPaused
    {
        get { return this.isPaused; }
    }

    public UnityEvent UnPauseEvent
    {
        get { return this.unPauseEvent; }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!this.IsPaused)
            {
                this.Pause();
            }
            else
            {
                this.UnPause();
            }
        }
    }

    public void Pause()
    {
        this.isPaused = true;
        // Stops FixedUpdate and scaled time, which halts Mover and the music intensity timer.
        Time.timeScale = 0;

        if (this.pauseEvent != null)
        {
            this.pauseEvent.Invoke();
        }
    }

    public void UnPause()
    {
        this.isPaused = false;
        Time.timeScale = 1;

        this.unPauseEvent.Invoke();
    }

    void OnApplicationPause(bool paused)
    {
        // Losing focus pauses only once SceneController.Level is set. Returning to the app does
        // not unpause.
        if (paused && SceneController.Level != null)
        {
            this.Pause();
        }
    }
}
