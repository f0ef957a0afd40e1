/*
 * Restarts the current scene on click, at a cost of one coin. Shape objects are cleared even when
 * the player cannot pay. The repeat-click flag is set only after a coin is taken, and the reload
 * waits 1.5 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonRestartController : MonoBehaviour
{

	bool levelAlreadySelected;
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickHandler()));
	}

	protected IEnumerator OnClickHandler()
	{
		if (levelAlreadySelected) {
			yield break;
		}

		GameObjectPool.Instance.DestroySmartAll (Tags.Shape);
		
		if (CoinManager.Instance.CheckCoins(1)) {
			CoinManager.Instance.Coins--;
			levelAlreadySelected = true;
            GameObject backButton = GameObject.FindGameObjectWithTag(Tags.BackButton);
			if(backButton != null) {
				backButton.GetComponent<Button>().enabled = false;
			}
			yield return new WaitForSeconds(1.5f);
			MetaSceneController.Instance.RestartScene();
		}
	}
}
