/*
 * Returns to the main menu on click, after releasing all shape objects from the pool and lifting
 * any pause.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonMainMenuController : MonoBehaviour
{
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OpenMainMenu);
	}

	void OpenMainMenu()
    {
		GameObjectPool.Instance.DestroySmartAll (Tags.Shape);
		PauseController.Instance.UnPause ();
		MetaSceneController.Instance.StartMainMenuScene();
        
    }
}
