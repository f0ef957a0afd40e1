/*
 * Refreshes its Text every half second with the CoinManager's time-until-next-idle-reward string.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class IdleCoinRewardTimeTextController : MonoBehaviour 
{
    Text text;



    void Start()
    {
        text = GetComponent<Text>();
        // Invoked by name, so renaming UpdateText stops the refresh.
        InvokeRepeating("UpdateText", 0, 0.5f);
    }


    void UpdateText()
    {
        text.text = Singleton<CoinManager>.Instance.TimeTillNextIdleRewardBatch;
    }
}
