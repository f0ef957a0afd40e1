/*
 * Tests how a level ends: health lost to failed shapes, game over, victory with star and sound
 * effects, best-score keeping, and the coin cost of restarting or moving on. Fail fires the static
 * destroy event by hand, which applies damage without waiting for shapes to fall. WinLevel2 clears
 * Level2 by dragging its Corner shape off the right edge. CompleteAllButLevel2 marks the other
 * levels complete so that a Level2 win finishes the game.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OutcomeTests
{
    /// <summary>
    /// Failed is set once and the same object is then sent to every listener times over, so
    /// repeated calls model repeated failures.
    /// </summary>
    static void Fail(string shapeName, int times)
    {
        var destroyer = Play.Find<ShapeDestroyer>(shapeName);
        destroyer.Failed = true;
        for (int i = 0; i < times; i++)
        {
            ShapeDestroyer.OnShapeDestroyed.Invoke(destroyer.gameObject);
        }
    }

    static void WinLevel2()
    {
        Play.StartLevel("Level2");
        Play.Drag("Corner", 0.97f);
        // The win must be reached within 5 seconds of the drag.
        Assert.True(Play.WaitUntil(() => VictoryController.Instance.IsVictorious, 5));
    }

    static void CompleteAllButLevel2()
    {
        foreach (string level in new[] { "Level1", "Level3", "Level4" })
        {
            PlayerPrefs.SetInt(level, 1);
        }
    }

    [Fact]
    public void ShapesReachingTheBottomCostHealthUntilTheGameIsOver()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        // The level is left alone until the first shape reaches the bottom and health drops from 3
        // to 2.
        Assert.True(Play.WaitUntil(() => HealthManager.Instance.CurrentHealth == 2));

        Assert.True(Play.Find("ShapeSoundsController").GetComponent<AudioSource>().isPlaying);
        // healthImage is private and read by reflection. Index 2 is the image hidden by the first
        // loss, and it plays particles as it goes.
        HealthImage[] images = (HealthImage[])Play.GetField(Play.Find<HealthIndicator>("HealthIndicator"), "healthImage");
        Assert.False(images[2].GetComponent<SpriteRenderer>().enabled);
        Assert.True(images[2].GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(images[1].GetComponent<SpriteRenderer>().enabled);

        Assert.True(Play.WaitUntil(() => GameOverController.Instance.IsGameOver, 60));
        Assert.Equal(0, HealthManager.Instance.CurrentHealth);
        Assert.True(Play.Find("Canvas_GameOver").activeSelf);
        Assert.False(Play.Find("ObjectLift").transform.Find("ShapeSpawner").gameObject.activeSelf);
        Assert.Null(GameObject.Find("VictoryController"));
        // The game-over clip is on the third AudioSource of SoundsController.
        AudioSource sounds = Play.Find("SoundsController").GetComponents<AudioSource>()[2];
        Assert.Equal("GameOver", sounds.clip.name);
        Assert.True(sounds.isPlaying);
    }

    [Fact]
    public void AShapeGrabbedFromTheBottomLineCostsNothingAndDamageLetsHeldShapesGo()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        // The test waits until the domino is being pulled by the dead line before grabbing it.
        Assert.True(Play.WaitUntil(() => Play.Find("Domino") != null && Play.Find<ShapeController>("Domino").IsBeingPulledByDeadLineMagnet));
        Transform domino = Play.Find("Domino").transform;

        // The finger moves up and then sideways, each step followed by 0.3 seconds, so the shape
        // is still held when it fails.
        Play.Touch("touch", 1, domino.position);
        Play.Touch("move", 1, domino.position + new Vector3(0, 3, 0));
        EngineLoop.Run(0.3f);
        Play.Touch("move", 1, domino.position + new Vector3(3, 0, 0));
        EngineLoop.Run(0.3f);
        Assert.True(domino.GetComponent<ShapeController>().IsSelected);

        Fail("Domino", 1);
        Assert.False(domino.GetComponent<ShapeController>().IsSelected);
        Assert.False(domino.GetComponent<ShapeController>().enabled);
        Assert.True(Play.WaitUntil(() => domino == null, 3));
        // The one forced failure is the only loss: health ends at 2, so destroying the grabbed
        // shape costs nothing more.
        Assert.Equal(2, HealthManager.Instance.CurrentHealth);
    }

    [Fact]
    public void HealthStopsAtZeroAndTheGameEndsOnce()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.1f);
        int damaged = 0, gameOvers = 0;
        HealthManager.Instance.OnDamaged.AddListener(() => damaged++);
        GameOverController.OnGameOver.AddListener(() => gameOvers++);

        // Five failures against 3 health: damage fires three times, health stops at 0, and game
        // over fires once.
        Fail("Domino", 5);

        Assert.Equal(0, HealthManager.Instance.CurrentHealth);
        Assert.Equal(3, damaged);
        Assert.Equal(1, gameOvers);
    }

    [Fact]
    public void ClearingEveryShapeWinsTheLevelAndShowsNewStarsOneAfterAnother()
    {
        Play.StartGame();
        CompleteAllButLevel2();
        WinLevel2();

        Assert.True(LevelsManager.IsCompleted("Level2"));
        Assert.Equal(3, ScoreManager.Instance.GetLevelScore("Level2"));
        Assert.True(Play.Find("Canvas_Victory").activeSelf);
        Assert.True(Play.Find("Canvas_GameCompleted").activeSelf);
        AudioSource clear = Play.Find("SoundsController").GetComponents<AudioSource>()[2];
        Assert.Equal("LevelClear", clear.clip.name);
        AudioSource starSound = Play.Find<AudioSource>("UnlockedStars");
        // The star sound's pitch rises by 0.15 per star, 1 then 1.15 then 1.3, with each star
        // about 1.1 seconds after the one before.
        Assert.Equal(1f, starSound.pitch);
        Assert.True(Play.Find<Animator>("Star1").GetCurrentAnimatorStateInfo(0).IsName("Unlock"));
        Assert.False(Play.Find<Animator>("Star2").GetCurrentAnimatorStateInfo(0).IsName("Unlock"));

        EngineLoop.Run(1.1f);
        Assert.True(Play.Find<Animator>("Star2").GetCurrentAnimatorStateInfo(0).IsName("Unlock"));
        Assert.Equal(1.15f, starSound.pitch);
        EngineLoop.Run(1.1f);
        Assert.Equal(1.3f, starSound.pitch);
        Assert.True(starSound.isPlaying);
    }

    [Fact]
    public void TheCompletedScreenShowsOnlyOnce()
    {
        Play.StartGame();
        // With the completed flag already saved, completing every level must not show the
        // completed screen again.
        PlayerPrefs.SetInt("GAME_COMPLETED", 1);
        CompleteAllButLevel2();
        WinLevel2();
        Assert.Null(Play.Find("Canvas_GameCompleted"));
    }

    [Fact]
    public void ABetterScoreReplacesAWorseOneAndNotTheReverse()
    {
        Play.StartGame();
        PlayerPrefs.SetInt("SCORE_Level1", 2);
        Play.StartLevel("Level1");
        EngineLoop.Run(0.1f);

        // A clear with no damage gives 3, replacing the saved 2. A second clear after two failures
        // must not lower it.
        VictoryController.OnLevelClear.Invoke();
        Assert.Equal(3, ScoreManager.Instance.GetLevelScore("Level1"));
        Fail("Domino", 2);
        VictoryController.OnLevelClear.Invoke();
        Assert.Equal(3, ScoreManager.Instance.GetLevelScore("Level1"));
    }

    [Fact]
    public void TheNextLevelButtonStartsTheNextLevelForACoin()
    {
        Play.StartGame();
        // SCORE_Level1 of 1 plus Level2's 3 makes 4, enough to unlock the Hard group that holds
        // Level3.
        PlayerPrefs.SetInt("SCORE_Level1", 1);
        WinLevel2();
        EngineLoop.Run(0.1f);
        AudioSource oldExplosion = Play.Find<AudioSource>("ShapeSoundsController");

        // A double click spends only one coin: 100 becomes 99.
        Play.Do("click Button_NextLevel", "click Button_NextLevel");
        Assert.Equal(99, CoinManager.Instance.Coins);
        EngineLoop.Run(1.6f);
        Assert.Equal("Level3", SceneController.Level.UniqueName);
        Assert.NotNull(Play.Find("Corner"));
        Fail("Corner", 1);
        // The sound source from the previous level must not play for a failure in the new level.
        Assert.False(oldExplosion.isPlaying);
    }

    [Fact]
    public void TheNextLevelIsLockedWhenShortOfTheNextGroupsScore()
    {
        Play.StartGame();
        WinLevel2();
        EngineLoop.Run(0.1f);

        // Level2's 3 stars alone are short of the 4 that the group lock shows.
        Assert.False(Play.Find<Button>("Button_NextLevel").interactable);
        Assert.Equal("4", Play.Find("GroupLock").GetComponentInChildren<Text>().text);
        Assert.True(Play.Find("GroupLock").activeSelf);
    }

    [Fact]
    public void RestartCostsACoinAndTheMainMenuButtonUnpauses()
    {
        Play.StartGame();
        WinLevel2();
        SceneController first = SceneController.Instance;

        // A double click costs one coin and builds a new SceneController for the same level.
        Play.Do("click Button_Restart", "click Button_Restart", "wait 1.6");
        Assert.Equal(99, CoinManager.Instance.Coins);
        Assert.NotSame(first, SceneController.Instance);
        Assert.Equal("Level2", SceneController.Level.UniqueName);

        Play.Do("key escape", "click Button_MainMenu", "wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Leaving from the pause menu must put timeScale back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OutOfCoinsInALevelOpensTheMainMenuOnTheRewardsWindow()
    {
        Play.StartGame();
        WinLevel2();
        // With no coins, a restart stays in the Level scene, and the out-of-coins button then
        // opens the menu on Rewards.
        CoinManager.Instance.Coins = 0;

        Play.Do("click Button_Restart", "wait 1");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Play.Do("click Button_OutOfCoinsRewards", "wait 0.1");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Play.Find("Canvas_Rewards").activeSelf);
        Assert.Null(Play.Find("Canvas_MainMenu"));
    }
}
