/*
 * When this object is destroyed, turns named message objects that were loaded with the level off
 * or on.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageController : MonoBehaviour
{
    [SerializeField]
    private List<string> disableOnDeath;

    [SerializeField]
    private List<string> enableOnDeath;

    void OnDestroy()
    {
        // Skipped while paused, during a scene load (IsLevelClosing) or in the main menu, so
        // objects torn down by a scene change do not toggle messages.
        if (Singleton<PauseController>.Instance.IsPaused ||
            Singleton<MetaSceneController>.Instance.IsLevelClosing ||
            Singleton<MetaSceneController>.Instance.CurrentScene == Scenes.MainMenu)
        {
            return;
        }

        if (this.disableOnDeath.Count > 0)
        {
            SetMessageActivity(this.disableOnDeath, false);
        }

        if (this.enableOnDeath.Count > 0)
        {
            SetMessageActivity(this.enableOnDeath, true);
        }
    }

    private static void SetMessageActivity(List<string> names, bool active)
    {
        SceneController sceneController = Singleton<SceneController>.Instance;
        // Only objects tagged Message whose names are in the list are affected. Names with no
        // match do nothing.
        List<GameObject> filteredMessages = sceneController.AdditionalLoadedObjects.FindAll(x => x.tag == Tags.Message && names.Contains(x.name));
        foreach (GameObject message in filteredMessages)
        {
            message.SetActive(active);
        }
    }
}
