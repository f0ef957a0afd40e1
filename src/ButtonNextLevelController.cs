/*
 * Drives the next-level button. Load must run before Start, because Start wires the click only if
 * Load has already found a next level. With no current level the button hides itself. OnEnable
 * greys the button out and shows the group lock with the required score when the player lacks the
 * score for the next level. A click clears the shape objects, charges one coin and starts the next
 * level after 1.5 seconds, and a per-button flag blocks repeat clicks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonNextLevelController : MonoBehaviour
{
    [SerializeField]
    GameObject groupLock;

    Level nextLevel;
    bool levelAlreadySelected;
    
	void Start()
	{
        if(nextLevel != null) {
		    GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickHandler()));
        } else if(SceneController.Level == null) {
            gameObject.SetActive(false);
        }
	}

    void OnEnable()
    {
        if (!LevelsManager.LevelGroups.HasEnoughScoreForNextLevel(SceneController.Level)) {
            DisableThisButton();
            ShowLock();
        }
    }

    public void Load()
    {
        nextLevel = LevelsManager.LevelGroups.GetNextLevelFor(SceneController.Level);
    }

    void DisableThisButton()
    {
        var button = GetComponent<Button>();
        button.interactable = false;
        
        var image = GetComponent<Image>();
        image.color = new Color(0.3f, 0.3f, 0.3f);
        
        PulsingEffect[] effects = GetComponentsInChildren<PulsingEffect>();
        foreach (var effect in effects) {
            effect.enabled = false;
        }
        
        var text = GetComponentInChildren<Text>();
        text.color = new Color(0.25f, 0.25f, 0.25f);
    }

    void ShowLock()
    {
        groupLock.SetActive(true);

        Level currentLevel = SceneController.Level;
        if (currentLevel == null) {
            return;
        }

        Level nextLevel = LevelsManager.LevelGroups.GetNextLevelFor(SceneController.Level);
        if (nextLevel == null) {
            return;
        }
        
        // The lock label shows the score needed to unlock the group that contains the next level.
        LevelGroup nextLevelGroup = LevelsManager.LevelGroups.GetGroupByLevelName(nextLevel.UniqueName);
        groupLock.GetComponentInChildren<Text>().text = nextLevelGroup.ScoreToUnlock.ToString();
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
			MetaSceneController.Instance.StartLevelScene(nextLevel);
		}
	}
}
