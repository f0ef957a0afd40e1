/*
 * Loads and shows rewarded video ads through the Google Mobile Ads SDK, and passes reward amounts
 * to whatever listens on OnReward. Start initializes the SDK and hooks handlers onto the SDK's
 * shared video ad object. RequestRewardBasedVideo starts a load, and the loaded handler shows the
 * ad at once. The isLoading flag is the shared state: it is set after LoadAd returns, and the
 * loaded, failed, closed and leaving-application handlers clear it, so a request made while one is
 * pending does nothing.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : Singleton<AdManager>
{
    public delegate void OnRewardHandler(int amount);
    /// <summary>
    /// Raised with the SDK reward amount cast to int; CoinManager subscribes to it in OnEnable.
    /// </summary>
    public event OnRewardHandler OnReward;

    private RewardBasedVideoAd rewardBasedVideo;

    private bool isLoading;

    void Start()
    {
        MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");

        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += OnAdLoadedHandler;
        rewardBasedVideo.OnAdFailedToLoad += OnAdFailedHandler;
        rewardBasedVideo.OnAdRewarded += OnAdRewardedHandler;
        rewardBasedVideo.OnAdClosed += OnAdClosedHandler;
        rewardBasedVideo.OnAdLeavingApplication += OnAdLeavingApplicationHandler;
    }

    /// <summary>
    /// The SDK's video ad outlives every scene, so a manager that goes must take its handlers off it.
    /// </summary>
    protected override void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded -= OnAdLoadedHandler;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnAdFailedHandler;
        RewardBasedVideoAd.Instance.OnAdRewarded -= OnAdRewardedHandler;
        RewardBasedVideoAd.Instance.OnAdClosed -= OnAdClosedHandler;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= OnAdLeavingApplicationHandler;
        base.OnDestroy();
    }

    public void RequestRewardBasedVideo()
    {
        // Ignores calls while a load is pending, so repeated requests produce one load.
        if (isLoading)
            return;

        try
        {
            string adUnitId = "ca-app-pub-0000000000000000/0000000000";

            AdRequest request = new AdRequest.Builder().AddKeyword("game").Build();

            rewardBasedVideo.LoadAd(request, adUnitId);

            // Set only after LoadAd returns without throwing; an exception leaves the flag false
            // so a later call can try again.
            isLoading = true;
        }
        catch (Exception) { isLoading = false; }
    }

    private void OnAdLoadedHandler(object sender, EventArgs args)
    {
        isLoading = false;
        Debug.Log("Ad loaded: " + (args == null ? string.Empty : args.ToString()));

        // Shows the ad as soon as it loads, so a request leads straight to playback.
        if (rewardBasedVideo.IsLoaded())
            rewardBasedVideo.Show();
    }

    // Handle the user earning the reward.
    private void OnAdRewardedHandler(object sender, Reward reward)
    {
        // Drops reward events not raised by the ad object this manager holds.
        if (sender != rewardBasedVideo)
        {
            return;
        }

        // With no subscriber the reward is logged as an error and not passed on.
        if (OnReward == null)
        {
            Debug.LogError("OnReward is not handled in AdManager.");
            return;
        }

        Debug.Log("Ad rewarded: " + (reward == null ? string.Empty : reward.Amount.ToString()));
        OnReward((int)reward.Amount);
    }

    private void OnAdFailedHandler(object sender, EventArgs args)
    {
        isLoading = false;
        Debug.Log("Ad failed: " + (args == null ? string.Empty : ((AdFailedToLoadEventArgs)args).Message ));
    }

    private void OnAdClosedHandler(object sender, EventArgs args)
    {
        isLoading = false;
        Debug.Log("Ad closer: " + (args == null ? string.Empty : args.ToString()));
    }

    private void OnAdLeavingApplicationHandler(object sender, EventArgs args)
    {
        isLoading = false;
        Debug.Log("Ad app left: " + (args == null ? string.Empty : args.ToString()));
    }
}
