/*
 * Wires the out-of-coins rewards button, choosing once at Start between opening the rewards window
 * in an already loaded main menu and loading the main menu scene so it opens on the rewards
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;


public class OutOfCoinsRewardsButtonController : MonoBehaviour 
{
	void Start()
	{
        GameObject mainMenu = GameObject.Find("MainMenuController");
        if (mainMenu != null)
            GetComponent<Button>().onClick.AddListener(CallMainMenuShowRewards);                    
        else
            GetComponent<Button>().onClick.AddListener(LoadMainMenuSceneWithRewardsWindowFirst);
        
	}


    void CallMainMenuShowRewards()
    {
        transform.parent.gameObject.SetActive(false);
        GameObject.Find("MainMenuController").GetComponent<MainMenuController>().ShowRewards();
    }


    void LoadMainMenuSceneWithRewardsWindowFirst()
    {
        // Set before the scene load so the main menu opens this canvas first; shapes are cleared
        // and the game unpaused before leaving.
        CustomStartingWindowController.WindowToLoadOnSceneStart = "Canvas_Rewards";
        Singleton<GameObjectPool>.Instance.DestroySmartAll(Tags.Shape);
        Singleton<PauseController>.Instance.UnPause();
        Singleton<MetaSceneController>.Instance.StartMainMenuScene();
    }

}
