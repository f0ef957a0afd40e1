/*
 * Shows the starting-coins welcome message once. The first Start sets the PlayerPrefs flag and
 * fills in the text; later runs destroy the object. CoinManager.ResetCoins clears the flag so the
 * message shows again.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitialCoinRewardController : MonoBehaviour {
    public const string InitialCoinRewardShowed = "INITIAL_COIN_REWARD_SHOWED";

    [SerializeField] private Text message;

    private void Start ()
    {
        if (PlayerPrefs.GetInt(InitialCoinRewardShowed, 0) == 0)
        {
            PlayerPrefs.SetInt(InitialCoinRewardShowed, 1);
            message.text = string.Format("You are one of the first to play Revetris! You get {0} coins as a reward!", CoinManager.StartCoinsAmount);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
