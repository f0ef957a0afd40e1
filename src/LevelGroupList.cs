/*
 * Ordered list of level groups that resolves level names to group and level positions and walks
 * the play order across groups. Every lookup goes through FindGroupLevelIndex, which matches names
 * against each group's InternalLevelNames. The indices it finds are then used on Levels, so the
 * two lists must line up. Moving past a group's last level enters the next group's first level,
 * and HasEnoughScoreForNextLevel gates that step on the next group's score requirement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class LevelGroupList : ScriptableObject
{
    [SerializeField]
    private List<LevelGroup> groups;

    private Level[] levels;

    public List<LevelGroup> Groups
    {
        get
        {
            return this.groups;
        }
    }

    public string[] GetAllLevelNames()
    {
        var allLevelNames = new List<string>();

        foreach (var group in this.groups)
        {
            // Null or empty name slots are skipped, so the result can be shorter than the total
            // number of slots.
            allLevelNames.AddRange(group.InternalLevelNames.Where(x => !string.IsNullOrEmpty(x)));
        }

        return allLevelNames.ToArray();
    }

    public Level GetLevel(string levelName)
    {
        int outLevelIndex;
        int outGroupIndex;

        if (FindGroupLevelIndex(levelName, out outGroupIndex, out outLevelIndex))
        {
            return this.groups[outGroupIndex].Levels[outLevelIndex];
        }

        return null;
    }

    /// <summary>
    /// True when the level is the last one of the last group.
    /// </summary>
    public bool IsLastLevel(Level levelPrefab)
    {
        // Compares asset references, so the Level passed in must be the same object stored in the
        // last group.
        return this.groups.Last().Levels.Last() == levelPrefab;
    }

    public Level GetNextLevelFor(Level levelPrefab)
    {
        if (levelPrefab == null)
        {
            return null;
        }

        int outLevelIndex;
        int outGroupIndex;

        if (FindGroupLevelIndex(levelPrefab.UniqueName, out outGroupIndex, out outLevelIndex))
        {
            // Example: with three names in group 0, index 2 gives 2 + 1 == 3, so play continues at
            // group 1, level 0. At the end of the last group, null is returned.
            if (outLevelIndex + 1 != this.groups[outGroupIndex].InternalLevelNames.Count())
            {
                return this.groups[outGroupIndex].Levels[outLevelIndex + 1];
            }
            else if (outGroupIndex + 1 != this.groups.Count())
            {
                return this.groups[outGroupIndex + 1].Levels[0];
            }

            return null;
        }

        return null;
    }

    public bool HasEnoughScoreForNextLevel(Level currentLevel)
    {
        if (currentLevel == null)
        {
            return false;
        }

        int outLevelIndex;
        int outGroupIndex;

        if (FindGroupLevelIndex(currentLevel.UniqueName, out outGroupIndex, out outLevelIndex))
        {
            // Within the same group the next level is always open. Only entering a new group
            // checks the summed score against its ScoreToUnlock.
            if (outLevelIndex + 1 != this.groups[outGroupIndex].InternalLevelNames.Count())
            {
                return true;
            }
            else if (outGroupIndex + 1 != this.groups.Count())
            {
                LevelGroup nextLevelGroup = groups[outGroupIndex + 1];
                return nextLevelGroup.ScoreToUnlock <= Singleton<ScoreManager>.Instance.GetScoreSum();
            }

            return false;
        }

        return false;
    }

    public LevelGroup GetGroupByLevelName(string levelName)
    {
        int outLevelIndex;
        int outGroupIndex;
        // The result is ignored. For an unknown name both indices stay 0 and the first group is
        // returned.
        this.FindGroupLevelIndex(levelName, out outGroupIndex, out outLevelIndex);

        return this.groups[outGroupIndex];
    }

    public bool FindGroupLevelIndex(string levelName, out int outGroupIndex, out int outLevelIndex)
    {
        outGroupIndex = 0;
        outLevelIndex = 0;

        // Linear scan in group order, then level order. If a name appears more than once, the
        // first match wins.
        for (int groupIndex = 0; groupIndex < this.groups.Count(); groupIndex++)
        {
            for (int levelInGroupIndex = 0; levelInGroupIndex < groups[groupIndex].InternalLevelNames.Count(); levelInGroupIndex++)
            {
                if (this.groups[groupIndex].InternalLevelNames[levelInGroupIndex] == levelName)
                {
                    outGroupIndex = groupIndex;
                    outLevelIndex = levelInGroupIndex;
                    return true;
                }
            }
        }

        return false;
    }
}
