/*
 * Builds the level-select screen from the level groups. Each group gets a tinted panel and a star
 * badge that is either locked, showing the required score, or unlocked, depending on the player's
 * total score. Each group then gets one button per level name. Numbering runs across all groups,
 * so it continues from one group to the next, and null names are skipped without using up a
 * number. The properties are set right after Instantiate, before each button's Start reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevelSelectGenerator : MonoBehaviour {

    [SerializeField]
    float groupPanelTransperacy = 0.5f;

    public void GenerateLevelButtons()
    {
        GameObject selectButtonPrefab = Prefabs.Button_LevelSelect;
        uint counter = 1;

        foreach (var group in LevelsManager.LevelGroups.Groups)
        {
            var groupPanel = Instantiate(Prefabs.GroupPanel);
            groupPanel.transform.SetParent(transform, false);
            // Keeps the group's RGB colour but replaces its alpha with the serialized
            // transparency.
            groupPanel.GetComponent<Image>().color = 
                new Color(group.Color.r, group.Color.g, group.Color.b, groupPanelTransperacy);

            if (ScoreManager.Instance.GetScoreSum() < group.ScoreToUnlock) {
                var star = Instantiate(Prefabs.StarLocked);
                var text = star.transform.Find("Text").gameObject;
                text.GetComponent<Text>().text = group.ScoreToUnlock.ToString();

                star.transform.SetParent(groupPanel.transform, false);
            } else {
                var star = Instantiate(Prefabs.StarUnLocked);
                star.transform.SetParent(groupPanel.transform, false);
            }

            foreach (var levelName in group.InternalLevelNames) {
                if (levelName != null) {
                    var newButton = Instantiate(selectButtonPrefab);
                    newButton.transform.SetParent(groupPanel.transform, false);

                    ButtonLevelSelectController levelSelectController = newButton.GetComponent<ButtonLevelSelectController>();
                    levelSelectController.LevelNumber = counter;
                    levelSelectController.LevelName = levelName;
                    levelSelectController.LevelColor = group.Color;
                    levelSelectController.ScoreToUnlock = group.ScoreToUnlock;

                    counter++;
                }
            }
        }
    }
}
