/*
 * Tests the main-menu flow: loading into the menu, switching windows with buttons and escape, a
 * starting window that is used once, and the level-select grid with its numbers, locks, stars and
 * totals. Some tests call GameHost.Start directly so that PlayerPrefs can be written before the
 * menu builds. After that they run time and inspect named scene objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    [Fact]
    public void StartGoesFromTheLoadingScreenToTheMainMenu()
    {
        // The game is started without the half second Play.StartGame runs, so the loading screen
        // can be seen after a single frame.
        GameHost.Start();
        EngineLoop.RunFrame();
        GameObject spinner = GameObject.Find("Spinner");
        // After one frame the spinner must already have turned and changed colour.
        Assert.NotEqual(0, spinner.transform.localRotation.eulerAngles.z);
        Assert.NotEqual(new Color(0.2f, 0.6f, 1), spinner.GetComponent<MeshRenderer>().material.color);

        EngineLoop.Run(0.5f);

        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(2, LevelsManager.LevelGroups.Groups.Count);
        Assert.Equal("100", Play.TextOf("Text_Coins"));
        // Any error logged while loading fails the test.
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void MenuButtonsAndEscapeSwitchWindows()
    {
        Play.StartGame();
        Play.Do("click Button_Play");
        Assert.True(Play.Find("Canvas_LevelSelect").activeSelf);
        Assert.Null(Play.Find("Canvas_MainMenu"));

        Play.Do("key escape");
        Assert.True(Play.Find("Canvas_MainMenu").activeSelf);
        Assert.Null(Play.Find("Canvas_LevelSelect"));

        Play.Do("click Button_About", "click Button_Back", "click Button_Rewards");
        Assert.True(Play.Find("Canvas_Rewards").activeSelf);
        Assert.Null(Play.Find("Canvas_About"));

        // While a level is marked as loading, escape must leave the Rewards window open. The flag
        // is static, so it is cleared straight afterwards; if it stayed set, the later escapes
        // would be ignored.
        MetaSceneController.LevelIsBeingLoaded = true;
        Play.Do("key escape");
        Assert.NotNull(Play.Find("Canvas_Rewards"));
        MetaSceneController.LevelIsBeingLoaded = false;

        // The first escape goes from Rewards back to the main menu; the second opens the exit
        // confirmation.
        Play.Do("key escape", "key escape");
        Assert.True(Play.Find("Canvas_ExitConfirmation").activeSelf);
        Assert.False(EngineLoop.QuitRequested);
        Play.Do("click Button_Yes");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void SetStartingWindowOpensFirstOnce()
    {
        Play.StartGame();
        // The window name is static. The first main-menu start opens About, and the second opens
        // the main menu, so the name is only used once.
        CustomStartingWindowController.WindowToLoadOnSceneStart = "Canvas_About";
        MetaSceneController.Instance.StartMainMenuScene();
        EngineLoop.Run(0.1f);
        Assert.NotNull(Play.Find("Canvas_About"));
        Assert.Null(Play.Find("Canvas_MainMenu"));

        MetaSceneController.Instance.StartMainMenuScene();
        EngineLoop.Run(0.1f);
        Assert.NotNull(Play.Find("Canvas_MainMenu"));
        Assert.Null(Play.Find("Canvas_About"));
    }

    [Fact]
    public void LevelSelectShowsGroupsNumbersLocksAndStars()
    {
        GameHost.Start();
        // Level1 has 2 stars and is marked complete. Both values are written before time runs, so
        // the menu reads them when it builds.
        PlayerPrefs.SetInt("SCORE_Level1", 2);
        PlayerPrefs.SetInt("Level1", 1);
        EngineLoop.Run(0.5f);
        Play.Do("click Button_Play");

        Transform content = Play.Find("Content").transform;
        // Content holds one child per level group.
        Assert.Equal(2, content.childCount);
        ButtonLevelSelectController[] buttons = content.GetComponentsInChildren<ButtonLevelSelectController>();
        Assert.Equal(new[] { "1", "2", "3", "4" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
        // Level1's score of 2 fills two of its three stars.
        Assert.Equal(new[] { "StarFilled", "StarFilled", "StarEmpty" },
            new[] { "Star1", "Star2", "Star3" }.Select(s => buttons[0].transform.Find(s).GetComponent<Image>().sprite.name));

        // The third button belongs to the Hard group, which stays locked because 2 stars are short
        // of the 4 it shows.
        Transform lockedButton = buttons[2].transform;
        Assert.False(lockedButton.GetComponent<Button>().enabled);
        Assert.True(lockedButton.Find("Image_Lock").gameObject.activeSelf);
        Assert.False(lockedButton.Find("Star1").gameObject.activeSelf);
        Assert.Equal(Color.gray, lockedButton.GetComponent<Image>().color);
        Assert.Equal("4", content.GetChild(1).Find("StarLocked(Clone)/Text").GetComponent<Text>().text);
        Assert.NotNull(content.GetChild(0).Find("StarUnLocked(Clone)"));

        Play.Do("key escape");
        Assert.Equal("2", Play.TextOf("Text_Stars"));
        // One of the four levels is complete: 1 / 4 = 25%.
        Assert.Equal("Completed 25%", Play.TextOf("Text_Completed"));
    }

    [Fact]
    public void LevelNumbersSkipEmptySlotsAndAGroupUnlocksAtItsScore()
    {
        GameHost.Start();
        PlayerPrefs.SetInt("SCORE_Level1", 3);
        PlayerPrefs.SetInt("SCORE_Level2", 1);
        LevelGroup easy = LevelsManager.LevelGroups.Groups[0];
        // An empty slot is inserted into the shared Easy group. The finally block removes it even
        // if loading throws, so the other tests see the asset unchanged.
        easy.InternalLevelNames.Insert(1, null);
        try
        {
            EngineLoop.Run(0.5f);
            Play.Do("click Button_Play");
        }
        finally
        {
            easy.InternalLevelNames.RemoveAt(1);
        }

        ButtonLevelSelectController[] buttons = Object.FindObjectsOfType<ButtonLevelSelectController>();
        // The empty slot takes no number, so the buttons still count 1 to 4.
        Assert.Equal(new[] { "1", "2", "3", "4" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
        // Scores of 3 + 1 = 4 reach the Hard group's requirement, so Level3's button is unlocked.
        Assert.True(buttons[2].GetComponent<Button>().enabled);
        Assert.False(buttons[2].transform.Find("Image_Lock").gameObject.activeSelf);
    }
}
