/*
 * Configures one level-select button when it starts and loads its level on click. The generator
 * fills in the level number, name, colour and unlock score before Start runs. Start then compares
 * the unlock score with the player's total score, and either locks the button or lights the stars
 * earned. It also wires the click to a coroutine that charges one coin, raises
 * MetaSceneController's shared loading flag, disables the back button and starts the level after
 * 1.5 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class ButtonLevelSelectController : MonoBehaviour
{
    [SerializeField]
    uint levelNumber;
    public uint LevelNumber
    {
        set { levelNumber = value; }
    }
    [SerializeField]
    string levelName;
    public string LevelName
    {
        set { levelName = value; }
    }
    [SerializeField]
    Color levelColor;
    public Color LevelColor
    {
        set { levelColor = value; }
    }
    int scoreToUnlock;
    public int ScoreToUnlock
    {
        set { scoreToUnlock = value; }
    }

    Image buttonImage;

    void Start()
    {
        // Determine if stars should be active based on score to unlock and score earned
        GameObject[] stars = new GameObject[3];
        stars[0] = transform.Find("Star1").gameObject;
        stars[1] = transform.Find("Star2").gameObject;
        stars[2] = transform.Find("Star3").gameObject;

        // The button locks when the total is below the threshold. For example, with an unlock
        // score of 10 and a sum of 7, the stars are hidden, the colour turns grey, the button is
        // disabled and the lock is shown.
        if (scoreToUnlock > ScoreManager.Instance.GetScoreSum()) {
            foreach (var s in stars) {
                s.SetActive(false);
            }
            levelColor = Color.gray;
            GetComponent<Button> ().enabled = false;
            transform.Find ("Image_Lock").gameObject.SetActive (true);
        } else {
            Sprite[] sprites = Resources.LoadAll<Sprite>("Images/UI/Star");

            // Each point of the level's stored score lights one star in order. For example, a
            // score of 2 gives Star1 and Star2 the second loaded sprite.
            for (int i = 0; i < ScoreManager.Instance.GetLevelScore(levelName); ++i) {
                stars [i].GetComponent<Image>().sprite = sprites[1];
            }
        }

        GetComponentInChildren<Text>().text = levelNumber.ToString();

        GetComponent<Button>().onClick.RemoveAllListeners();

        GetComponent<Button>().onClick.AddListener(() => StartCoroutine(LoadLevel()));
        GetComponent<Image>().color = levelColor;
    }

	protected IEnumerator LoadLevel() 
	{
		// The flag is static, so once one button starts loading, every level button ignores
		// further clicks.
		if (MetaSceneController.LevelIsBeingLoaded) {
			yield break;
		}

		if (CoinManager.Instance.CheckCoins(1)) {
			CoinManager.Instance.Coins--;
			MetaSceneController.LevelIsBeingLoaded = true;
            GameObject backButton = GameObject.FindGameObjectWithTag(Tags.BackButton);
			if(backButton != null) {
				backButton.GetComponent<Button>().enabled = false;
			}
			yield return new WaitForSeconds(1.5f);
			MetaSceneController.Instance.StartLevelScene(levelName);
		}
	}
}
