/*
 * Reveals up to three stars in sequence: the first always, the second and third when current
 * health or the level score read in Start reaches 2 or 3. Each star's OnDone starts the next, and
 * each star above the score plays the star sound at a rising pitch of 1.0, 1.15 and 1.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedStarsController : MonoBehaviour
{
    [SerializeField]GameObject visuals;
    [SerializeField]StarAnimationController star1;
    [SerializeField]StarAnimationController star2;
    [SerializeField]StarAnimationController star3;
    int currentLevelScore;
    [SerializeField]AudioSource starSound;


	void Start()
	{
        currentLevelScore = Singleton<ScoreManager>.Instance.GetCurrentLevelScore();
	}


	public void Show()
	{
        visuals.SetActive(true);
        star1.gameObject.SetActive(true);     
        star1.Show(currentLevelScore < 1);
        if (currentLevelScore > 0)
            star1.animator.Play("Unlock", 0, 5);
        else
        {
            starSound.pitch = 1.0f;
            starSound.Play();
        }
        // Star 3's condition implies star 2's, so the OnDone chain from star 1 to star 3 never
        // skips a link.
        if (Singleton<HealthManager>.Instance.CurrentHealth > 1 || currentLevelScore > 1)
        {
            star2.gameObject.SetActive(true);
            star1.OnDone += () => StarLogic(star2, 2, 1.15f);
            if (currentLevelScore > 1)
                star2.animator.Play("Unlock", 0, 5);
        }


        if (Singleton<HealthManager>.Instance.CurrentHealth > 2 || currentLevelScore > 2)
        {
            star3.gameObject.SetActive(true);
            star2.OnDone += () => StarLogic(star3, 3, 1.3f);
            if (currentLevelScore > 2)
                star3.animator.Play("Unlock", 0, 5);
        }



	}


    public void StarLogic(StarAnimationController starAnimation, int starIndex, float soundPitch)
    {
        
        // With score 1, star 2 gets Show(true) and the sound at pitch 1.15; a score of 2 or more
        // skips both.
        starAnimation.Show(currentLevelScore < starIndex);
        
        if (currentLevelScore < starIndex)
        {
            starSound.pitch = soundPitch;
            starSound.Play();
        }
    }
}
