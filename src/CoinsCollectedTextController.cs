/*
 * Shows the current coin count in its Text, refreshing on every coin add or removal and triggering
 * a shake animation when coins run short.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class CoinsCollectedTextController : MonoBehaviour 
{
    Text text;
    Image coinImage;
    Animator animator;
    /// <summary>
    /// Text color used whenever the count is above zero.
    /// </summary>
    Color originalColor = new Color(0.99609375f, 0.59765625f, 0.0f);


    void Start()
    {
        animator = GetComponent<Animator>();
        CoinManager cm = Singleton<CoinManager>.Instance;
        SetText();
        cm.OnCoinAdd -= SetText;
        cm.OnCoinAdd += SetText;
        cm.OnCoinRemove -= SetText;
        cm.OnCoinRemove += SetText;
        cm.OnInsufficientCoins -= Shake;
        cm.OnInsufficientCoins += Shake;
    }


    void SetText()
    {
        // Fetched here because Start calls SetText before anything else assigns the field.
        text = GetComponent<Text>();
        int coins = Singleton<CoinManager>.Instance.Coins;
        text.text = coins.ToString();
        // A count of exactly 0 turns the text red.
        text.color = coins == 0 ? Color.red : originalColor;
    }


    void Shake()
    {
        animator.SetTrigger("InsufficientCoins");
    }
}
