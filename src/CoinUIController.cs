/*
 * Opens the watch-video window 0.8 seconds after the CoinManager reports insufficient coins.
 */
using System.Collections;
using UnityEngine;


public class CoinUIController : MonoBehaviour 
{
	[SerializeField]GameObject watchVideoWindow;

    Coroutine showWindow;


    void Start()
    {
        // Removing before adding keeps this instance subscribed only once.
        Singleton<CoinManager>.Instance.OnInsufficientCoins -= OnInsufficientCoinsHandler;
        Singleton<CoinManager>.Instance.OnInsufficientCoins += OnInsufficientCoinsHandler;
    }


    void OnInsufficientCoinsHandler()
    {
        // A non-null showWindow means an open is already pending, so further reports during the
        // wait are ignored; the coroutine clears it once the window is shown.
        if (showWindow == null)
            showWindow = StartCoroutine(ShowWatchVideoWindow());
    }


    IEnumerator ShowWatchVideoWindow()
    {
        yield return new WaitForSeconds(0.8f);
        watchVideoWindow.SetActive(true);
        showWindow = null;
    }
}
