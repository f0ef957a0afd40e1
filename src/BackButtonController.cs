/*
 * When Escape is pressed and no level is loading, finds the child buttons tagged as the back
 * button and clicks the last one found, so the hardware back key acts like the on-screen back
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButtonController : MonoBehaviour {
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && !MetaSceneController.LevelIsBeingLoaded)
        {
            Button[] childButtons = gameObject.GetComponentsInChildren<Button>();

            Button backButton = null;

            foreach (Button b in childButtons)
            {
                if (b.tag == Tags.BackButton)
                {
                    backButton = b;
                }
            }

            if (backButton != null)
            {
                backButton.onClick.Invoke();
            }
        }
    }
}
