/*
 * Drives the game end to end through the Play helper, which finds objects and performs clicks and
 * waits, and through EngineLoop.Run, which lets the engine loop run for a span of seconds. Every
 * test begins with Play.StartGame(), after which the wallet holds 100 coins. Tests also write
 * shared state directly, through CoinManager.Instance, PlayerPrefs and the static settings on
 * RewardBasedVideoAd, so they can reach a case without waiting for it.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CoinTests
{
    [Fact]
    public void ALevelButtonSpendsACoinAndLoadsTheLevelAfterTheWait()
    {
        Play.StartGame();
        Play.Do("click Button_Play", "click Button_LevelSelect(Clone)", "click Button_LevelSelect(Clone)");

        // Two clicks on the level button cost a single coin, taking the wallet from 100 to 99, and
        // the back button is off while the level waits to load.
        Assert.Equal(99, CoinManager.Instance.Coins);
        Assert.False(Play.Find<Button>("Button_Back").enabled);
        // The scene is still MainMenu 1.3 seconds after the click and is Level by 1.5 seconds, so
        // the load lands in between; the count stays at 99 across it.
        EngineLoop.Run(1.3f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        EngineLoop.Run(0.2f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal("Level1", SceneController.Level.UniqueName);
        Assert.Equal(99, CoinManager.Instance.Coins);
    }

    [Fact]
    public void WithoutCoinsNoLevelLoadsAndTheOutOfCoinsWindowOpens()
    {
        Play.StartGame();
        CoinManager.Instance.Coins = 0;
        Play.Do("click Button_Play", "click Button_LevelSelect(Clone)");

        Assert.False(MetaSceneController.LevelIsBeingLoaded);
        Assert.True(Play.Find<Animator>("Text_Coins").GetCurrentAnimatorStateInfo(0).IsName("Shake"));
        // The out-of-coins window appears between 0.7 and 0.8 seconds after the click, and one
        // second later the main menu is still the active scene.
        EngineLoop.Run(0.7f);
        Assert.Null(Play.Find("Canvas_OutOfCoins"));
        EngineLoop.Run(0.1f);
        Assert.NotNull(Play.Find("Canvas_OutOfCoins"));
        EngineLoop.Run(1);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Play.Do("click Button_OutOfCoinsRewards");
        Assert.Null(Play.Find("Canvas_OutOfCoins"));
        Assert.NotNull(Play.Find("Canvas_Rewards"));
    }

    [Fact]
    public void TheWalletStartsWithAWelcomeShowsItsCountAndPlaysOnSpending()
    {
        Play.StartGame();
        Assert.Equal("100", Play.TextOf("Text_Coins"));
        Assert.Contains("100 coins", Play.TextOf("Text_Message"));

        // Spending one coin from a wallet of 1 leaves 0: the counter turns red and reads 0, and
        // the coin image plays its sound and enters its CoinUsed state.
        CoinManager.Instance.Coins = 1;
        EngineLoop.Run(0.5f);
        CoinManager.Instance.Coins--;
        Assert.Equal(Color.red, Play.Find<Text>("Text_Coins").color);
        Assert.Equal("0", Play.TextOf("Text_Coins"));
        Assert.True(Play.Find<AudioSource>("Image_Coin").isPlaying);
        Assert.True(Play.Find<Animator>("Image_Coin").GetCurrentAnimatorStateInfo(0).IsName("CoinUsed"));

        // A second visit to the main menu shows no welcome reward. After ResetCoins, the next
        // visit shows 100 again and brings the welcome back.
        MetaSceneController.Instance.StartMainMenuScene();
        EngineLoop.Run(0.1f);
        Assert.Null(Play.Find("InitialCoinReward"));

        CoinManager.Instance.ResetCoins();
        MetaSceneController.Instance.StartMainMenuScene();
        EngineLoop.Run(0.1f);
        Assert.Equal("100", Play.TextOf("Text_Coins"));
        Assert.NotNull(Play.Find("InitialCoinReward"));
    }

    [Fact]
    public void TheIdleRewardCountsDownThreeHoursAndIsClaimedOnce()
    {
        Play.StartGame();
        Play.Do("click Button_Rewards", "wait 0.5");
        // Half a second after the rewards window opens, the idle countdown reads 02:59:xx out of
        // three hours, and the claim button is off with alpha 0.3.
        Assert.StartsWith("Next in 02:59:", Play.TextOf("Text_IdleTime"));
        Assert.False(Play.Find<Button>("Button_ClaimPassive").interactable);
        Assert.Equal(0.3f, Play.Find<Image>("Button_ClaimPassive").color.a);

        // Backdating the last idle reward past three hours makes it ready within the next 2
        // seconds, which switches the label, the interactable state and the alpha.
        CoinManager.Instance.LastTimeIdleCoinReceived = DateTime.UtcNow.AddHours(-3).AddSeconds(-5);
        EngineLoop.Run(2);
        Assert.Equal("Ready to claim", Play.TextOf("Text_IdleTime"));
        Assert.True(Play.Find<Button>("Button_ClaimPassive").interactable);
        Assert.Equal(1f, Play.Find<Image>("Button_ClaimPassive").color.a);

        Play.Do("click Button_ClaimPassive", "wait 0.5");
        // Claiming pays a batch of 3, taking the wallet from 100 to 103, and restarts the
        // three-hour countdown.
        Assert.Equal(103, CoinManager.Instance.Coins);
        Assert.StartsWith("Next in 02:59:", Play.TextOf("Text_IdleTime"));
        Assert.False(Play.Find<Button>("Button_ClaimPassive").interactable);

        // Claimed the moment it turns ready, before the 2-second check has run.
        CoinManager.Instance.LastTimeIdleCoinReceived = DateTime.UtcNow.AddHours(-3).AddSeconds(-1);
        Play.Do("wait 0.1", "click Button_ClaimPassive");
        Assert.Equal(106, CoinManager.Instance.Coins);
    }

    [Fact]
    public void TheIdleBatchIsSetNotAddedAndTheCountdownShowsWhatIsLeft()
    {
        Play.StartGame();
        CoinManager.Instance.LastTimeIdleCoinReceived = DateTime.UtcNow.AddHours(-7);
        EngineLoop.Run(2);
        // Seven idle hours, more than two three-hour spans, still leave the batch at 3 rather than
        // a sum of batches.
        Assert.Equal(3, CoinManager.Instance.CoinsForPassiveReward.Value);

        CoinManager.Instance.LastTimeIdleCoinReceived = DateTime.UtcNow.AddHours(-2);
        // Two hours into the three-hour wait, one hour remains; 00:59:59 is also accepted in case
        // a second ticks over between setting the time and reading it.
        Assert.Matches("Next in (01:00:00|00:59:59)", CoinManager.Instance.TimeTillNextIdleRewardBatch);
    }

    [Fact]
    public void FinishingAGroupsLastLevelPutsItsCoinsUpOnce()
    {
        Play.StartGame();
        LevelsManager.MarkAsCompleted("Level2");
        // Completing Level2 alone pays nothing. Adding Level1 finishes the group and puts up 10
        // coins, and completing Level1 a second time leaves the amount at 10.
        Assert.Equal(0, CoinManager.Instance.CoinsForCompletingLevelGroups.Value);
        LevelsManager.MarkAsCompleted("Level1");
        LevelsManager.MarkAsCompleted("Level1");
        Assert.Equal(10, CoinManager.Instance.CoinsForCompletingLevelGroups.Value);

        Play.Do("click Button_Rewards", "wait 0.1");
        Assert.True(Play.Find<Button>("Button_ClaimGroup").interactable);
        Play.Do("click Button_ClaimGroup", "wait 0.1");
        // Claiming pays 100 + 10 = 110 and switches the claim button off.
        Assert.Equal(110, CoinManager.Instance.Coins);
        Assert.False(Play.Find<Button>("Button_ClaimGroup").interactable);
    }

    [Fact]
    public void AWatchedVideoAddsItsRewardOnceAndClosesTheOutOfCoinsWindow()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        MetaSceneController.Instance.StartMainMenuScene();
        EngineLoop.Run(0.5f);
        CoinManager.Instance.Coins = 0;
        Play.Do("click Button_Play", "click Button_LevelSelect(Clone)", "wait 1");
        Play.Do("click Button_OutOfCoinsVideo", "wait 0.1");

        Assert.Null(Play.Find("Canvas_OutOfCoins"));
        // Watching the video closes the window and pays its reward of 5 coins into an empty
        // wallet.
        Assert.Equal(5, CoinManager.Instance.Coins);
        Assert.Equal(5, CoinManager.VideoRewardCoinsAmount);
    }

    [Fact]
    public void ARepeatAdRequestIsIgnoredAndAFailedLoadFreesTheNext()
    {
        Play.StartGame();
        RewardBasedVideoAd.UnitReward = new Reward { Type = "coins", Amount = 7 };
        // With no ad available, the request pays nothing and the wallet stays at 100.
        RewardBasedVideoAd.AdAvailable = false;
        AdManager.Instance.RequestRewardBasedVideo();
        EngineLoop.Run(0.1f);
        Assert.Equal(100, CoinManager.Instance.Coins);

        RewardBasedVideoAd.AdAvailable = true;
        AdManager.Instance.RequestRewardBasedVideo();
        AdManager.Instance.RequestRewardBasedVideo();
        EngineLoop.Run(0.1f);
        // Two requests in a row pay only once: 100 + 7 = 107, where 7 is the reward amount set on
        // the ad unit.
        Assert.Equal(107, CoinManager.Instance.Coins);
        Assert.Equal(7, CoinManager.VideoRewardCoinsAmount);
    }

    [Fact]
    public void ResettingProgressClearsEveryScoreAndCompletionAndPaysNothing()
    {
        Play.StartGame();
        LevelsManager.MarkAsCompleted("Level2");
        ScoreManager.Instance.ResetAllScores();
        Assert.Equal(0, CoinManager.Instance.CoinsForCompletingLevelGroups.Value);

        foreach (string level in new[] { "Level1", "Level2", "Level3" })
        {
            // Each level gets a score of 3 under its SCORE_ key and is marked complete, so the
            // reset below has sums and percentages to clear.
            PlayerPrefs.SetInt("SCORE_" + level, 3);
            LevelsManager.MarkAsCompleted(level);
        }

        ScoreManager.Instance.ResetAllScores();

        Assert.Equal(0, ScoreManager.Instance.GetScoreSum());
        Assert.Equal(0, LevelsManager.GetCompletedPercent());
    }
}
