/*
 * Static access to the level group list and to per-level completion flags saved in PlayerPrefs
 * under each level's name. The list loads synchronously from Resources on first use, unless the
 * loading scene has already assigned it. Marking a level completed first checks whether this
 * finishes its whole group and, if so, adds that group's coin reward.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class LevelsManager
{
    private enum Status
    {
        NotCompleted,
        Completed
    }

    private static LevelGroupList levelGroups;

    public static LevelGroupList LevelGroups
    {
        get
        {
            // The load from Resources runs only while the field is null.
            return LevelsManager.levelGroups == null ? (levelGroups = Resources.Load<LevelGroupList>("Levels/LevelGroupList")) : levelGroups;
        }
        set { LevelsManager.levelGroups = value; }
    }

    public static ResourceRequest PreLoadLevelGroups()
    {
        // Only starts the load. The caller assigns the finished asset through the LevelGroups
        // setter.
        return Resources.LoadAsync<LevelGroupList>("Levels/LevelGroupList");
    }

    public static int GetCompletedPercent()
    {
        var levels = LevelGroups.GetAllLevelNames();
        int completedLevels = levels.Count(IsCompleted);
        // Example: 7 completed out of 20 names gives 0.35 * 100 = 35.
        return Mathf.RoundToInt((completedLevels / (float)levels.Length) * 100);
    }

    public static bool IsCompleted(Level level)
    {
        return IsCompleted(level.name);
    }

    public static bool IsCompleted(string levelName)
    {
        // A name that was never saved reads as NotCompleted (0).
        return PlayerPrefs.GetInt(levelName, (int) Status.NotCompleted) == (int) Status.Completed;
    }

    public static void MarkAsCompleted(string levelName)
    {
        if (levelName == null)
        {
            return;
        }

        // Must run before the flag is saved. The reward check stops early if the level already
        // reads as completed, so the reward is paid only on first completion.
        CalculateCompletedLevelGroupReward(levelName);

        PlayerPrefs.SetInt(levelName, (int) Status.Completed);
    }

    public static void MarkAsNotCompleted(string levelName)
    {
        if (levelName == null)
        {
            return;
        }

        PlayerPrefs.SetInt(levelName, (int) Status.NotCompleted);
    }

    private static void CalculateCompletedLevelGroupReward(string levelName)
    {
        if (IsCompleted(levelName))
        {
            return;
        }

        bool allLevelsCompleted = true;
        LevelGroup levelGroup = LevelsManager.LevelGroups.GetGroupByLevelName(levelName);
        foreach (Level level in levelGroup.Levels)
        {
            // The level being completed is not saved yet, so it is excluded by name.
            if (!IsCompleted(level.name)
                && level.name != levelName)
            {
                allLevelsCompleted = false;
                break;
            }
        }

        if (!allLevelsCompleted)
        {
            return;
        }

        Singleton<CoinManager>.Instance.CoinsForCompletingLevelGroups.Value += levelGroup.CoinsReward;
    }
}
