// Stand-in for the mobile ads SDK: no ad service is reached. A load is answered on a later frame of
// the engine stand-in, with a filled ad or, when AdAvailable is false, a failure; Show grants
// UnitReward and closes the ad. The host or a test sets both.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    /// <summary>
    /// No ad service reads the request, so its keywords are not kept.
    /// </summary>
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        /// <summary>
        /// Whether the ad unit has an ad to give.
        /// </summary>
        public static bool AdAvailable = true;

        /// <summary>
        /// The reward that the ad unit grants.
        /// </summary>
        public static Reward UnitReward = new Reward { Type = "coins", Amount = 0 };

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // No ad here takes the player out of the app, so this is never raised.
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            EngineLoop.NextFrame(() =>
            {
                if (!AdAvailable)
                {
                    Raise(OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                loaded = true;
                Raise(OnAdLoaded, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            EngineLoop.NextFrame(() =>
            {
                Raise(OnAdRewarded, new Reward { Type = UnitReward.Type, Amount = UnitReward.Amount });
                Raise(OnAdClosed, EventArgs.Empty);
            });
        }

        void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
