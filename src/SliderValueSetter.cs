/*
 * Sets the slider from the PlayerPrefs key in playerPref, using 1 when the key is absent.
 */
using UnityEngine;
using UnityEngine.UI;


public class SliderValueSetter : MonoBehaviour 
{
    [SerializeField]string playerPref;


	void Start()
	{
        GetComponent<Slider>().value = PlayerPrefs.GetFloat(playerPref, 1);
	}
}
