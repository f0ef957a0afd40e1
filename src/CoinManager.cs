/*
 * Keeps the player's coin balance in PlayerPrefs and raises add, remove or insufficient-coins
 * events when it changes. Coins come from a starting grant, rewarded video ads through
 * AdManager.OnReward, a level-group reward and a passive reward that builds up over time. Start
 * checks the passive timer once and then every two seconds. When a full period has passed since
 * the stored timestamp, a fixed amount becomes pending, and ClaimPassiveReward adds it and
 * restarts the timer.
 */
using System;
using UnityEngine;

public class CoinManager : Singleton<CoinManager>
{
    public const int StartCoinsAmount = 100;
    /// <summary>
    /// Passive reward period in seconds; 10800 s is three hours.
    /// </summary>
    public const int IdleCoinReceivePeriod = 10800;
    public const int IdleCoinReceiveAmount = 3;

    public static int VideoRewardCoinsAmount
    {
        get { return PlayerPrefs.GetInt("REV_VideoRewardCoinsAmount", 5); }
        set { PlayerPrefs.SetInt("REV_VideoRewardCoinsAmount", value); }
    }

    public delegate void CoinEventHandler();

    public event CoinEventHandler OnCoinRemove;
    public event CoinEventHandler OnCoinAdd;
    public event CoinEventHandler OnInsufficientCoins;

    public PlayerPrefInt CoinsForCompletingLevelGroups = new PlayerPrefInt("CNS_CMPLT_LVL_GRP");
    public PlayerPrefInt CoinsForPassiveReward = new PlayerPrefInt("CNS_PSV_RWRD");

    public int Coins
    {
        // -1 marks a balance that was never set; OnEnable replaces it with the starting amount.
        get { return PlayerPrefs.GetInt("CNS", -1); }
        set {
            int prev = Coins;

            // Writing the same value stores nothing and raises no event.
            if (prev == value)
            return;

            PlayerPrefs.SetInt("CNS", value);

            if (prev < value)
            {
                if (OnCoinAdd != null)
                OnCoinAdd();
            }
            else
            {
                if (OnCoinRemove != null)
                OnCoinRemove();
            }
        }
    }

    public DateTime LastTimeIdleCoinReceived
    {
        get
        {
            DateTime result;
            // A missing key stores the current time, so the first passive period starts on the
            // first read.
            string dateBin = PlayerPrefs.GetString("LastTimeIdleCoinReceived", "NONE");

            if (dateBin == "NONE")
            {
                result = DateTime.UtcNow;
                LastTimeIdleCoinReceived = result;
            }
            else
            {
                result = DateTime.Parse(dateBin);
            }

            return result;
        }
        set
        {
            PlayerPrefs.SetString("LastTimeIdleCoinReceived", value.ToString());
        }
    }

    public string TimeTillNextIdleRewardBatch
    {
        get
        {
            // Remaining time is last claim plus period minus now; for example, a claim one hour
            // ago leaves 3 h - 1 h = 2 h, shown as 02:00:00.
            TimeSpan timeSpan = LastTimeIdleCoinReceived - DateTime.UtcNow + TimeSpan.FromSeconds(IdleCoinReceivePeriod);

            if (timeSpan.TotalSeconds <= 0)
            {
                return "Ready to claim";
            }

            return "Next in " + timeSpan.Hours.ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }
    }

    public bool IsPassiveRewardReadyToClaim()
    {
        return (LastTimeIdleCoinReceived - DateTime.UtcNow + TimeSpan.FromSeconds(IdleCoinReceivePeriod)).TotalSeconds <= 0;
    }

    public bool CheckCoins(int count)
    {
        // Raises OnInsufficientCoins before returning false; it never deducts coins.
        if (count > Coins)
        {
            if (OnInsufficientCoins != null)
            OnInsufficientCoins();

            return false;
        }

        return true;
    }

    public void ClaimPassiveReward()
    {
        // Brings the pending coins up to date and adds them, then zeroes them and restarts the
        // period from now.
        CheckIdleCoinReceive();
        Coins += CoinsForPassiveReward;
        CoinsForPassiveReward.Value = 0;
        LastTimeIdleCoinReceived = DateTime.UtcNow;
    }

    public void ClaimLevelGroupReward()
    {
        Coins += CoinsForCompletingLevelGroups;
        CoinsForCompletingLevelGroups.Value = 0;
    }

    void OnEnable()
    {
        if(Coins == -1) Coins = StartCoinsAmount;

        if (transform.childCount == 0)
        {
            Instantiate(Prefabs.CoinManagerUI, transform);
        }

        // Unsubscribing first keeps repeated OnEnable calls from adding the handler twice.
        Singleton<AdManager>.Instance.OnReward -= OnRewardHandler;
        Singleton<AdManager>.Instance.OnReward += OnRewardHandler;
    }

    private void Start()
    {
        CheckIdleCoinReceive();

        InvokeRepeating("CheckIdleCoinReceive", 2, 2);
    }

    private void OnRewardHandler (int amount)
    {
        Coins += amount;
        // Records the last ad reward, so VideoRewardCoinsAmount returns it instead of the default
        // 5.
        VideoRewardCoinsAmount = amount;
    }

    public void ResetCoins()
    {
        Coins = StartCoinsAmount;
        // Clearing this flag lets the welcome coin message show again.
        PlayerPrefs.SetInt(InitialCoinRewardController.InitialCoinRewardShowed, 0);
    }

    private void CheckIdleCoinReceive ()
    {
        TimeSpan timeSinceLastIdleReceive = DateTime.UtcNow - LastTimeIdleCoinReceived;
        // Counts whole periods elapsed; for example, 7 hours is 25200 s / 10800 = 2. Any count
        // above zero sets the pending amount to IdleCoinReceiveAmount rather than a multiple of
        // it, so it stays at 3 until claimed.
        int coinBatches = (int)timeSinceLastIdleReceive.TotalSeconds / IdleCoinReceivePeriod;

        if (coinBatches <= 0)
        return;
        else
        {
            CoinsForPassiveReward.Value = IdleCoinReceiveAmount;
        }
    }
}
