/*
 * On click, requests a rewarded video from the AdManager and closes the parent window if it is
 * Canvas_OutOfCoins.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class WatchVideoButtonController : MonoBehaviour 
{
    Button button;

	void Start()
	{
        button = GetComponent<Button>();
        // The method group binds to the AdManager instance resolved at Start.
        button.onClick.AddListener(Singleton<AdManager>.Instance.RequestRewardBasedVideo);
        button.onClick.AddListener(()=>
        {
            GameObject parentWindow = transform.parent.gameObject;
            if (parentWindow.name == "Canvas_OutOfCoins")
                parentWindow.SetActive(false);
        });
	}
}
