/*
 * Loads the level group list asynchronously, hands it to LevelsManager once it is done, and opens
 * the main menu.
 */
using UnityEngine;

public class LoadingSceneController : MonoBehaviour {

    ResourceRequest loadLevelGroup;
    bool done;

	void Start () {
        loadLevelGroup = LevelsManager.PreLoadLevelGroups();
        // MetaSceneController restores the system sleep setting once its own scene load finishes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    void Update()
    {
        if (done || !loadLevelGroup.isDone)
        {
            return;
        }

        LevelsManager.LevelGroups = (LevelGroupList) loadLevelGroup.asset;

        done = true;
        this.enabled = false;

        Singleton<MetaSceneController>.Instance.StartMainMenuScene();
    }
}
