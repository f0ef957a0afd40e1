/*
 * Load writes the LevelsManager completion percentage into the Text, e.g. "Completed 40%".
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class TextCompletedPercentController : MonoBehaviour 
{
    public void Load()
    {
        GetComponent<Text>().text = "Completed " + LevelsManager.GetCompletedPercent() + "%";
    }
}
