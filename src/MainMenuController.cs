/*
 * Switches the main menu between its panels by toggling their GameObjects, for use from UI events.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

    [SerializeField]
    private GameObject mainMenu;

    [SerializeField]
    private GameObject about;

    [SerializeField]
    private GameObject levelSelect;

    [SerializeField]
    private GameObject exitConfirmation;

    [SerializeField]
    private GameObject rewards;

    public void Exit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }

    public void ShowMainMenu()
    {
        // This is the only switch that hides the exit confirmation. The other panel switches leave
        // it as it is.
        this.about.SetActive(false);
        this.levelSelect.SetActive(false);
        this.mainMenu.SetActive(true);
        this.exitConfirmation.SetActive(false);
        this.rewards.SetActive(false);
    }

    public void ShowAbout()
    {
        this.about.SetActive(true);
        this.levelSelect.SetActive(false);
        this.mainMenu.SetActive(false);
        this.rewards.SetActive(false);
    }

    public void ShowLevelSelect()
    {
        this.about.SetActive(false);
        this.levelSelect.SetActive(true);
        this.mainMenu.SetActive(false);
        this.rewards.SetActive(false);
    }

    public void ShowRewards()
    {
        this.about.SetActive(false);
        this.levelSelect.SetActive(false);
        this.mainMenu.SetActive(false);
        this.rewards.SetActive(true);
    }

    public void ShowExitConfirmation()
    {
        // Shown on top of the current panel without hiding it.
        this.exitConfirmation.SetActive(true);
    }
}
