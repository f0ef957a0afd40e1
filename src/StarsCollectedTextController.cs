/*
 * Load sets the Text to the ScoreManager's score total; nothing updates it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class StarsCollectedTextController : MonoBehaviour 
{
    public void Load()
    {
        GetComponent<Text>().text = Singleton<ScoreManager>.Instance.GetScoreSum().ToString();	
    }
}
