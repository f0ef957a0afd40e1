/*
 * Keeps each level's best remaining health in PlayerPrefs under the SCORE_ prefix plus the level's
 * unique name, updating it whenever VictoryController reports a level clear. The object survives
 * scene loads and subscribes once in Start; it can also sum the stored scores or reset them
 * together with the completion marks.
 */
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// Saves the best remaining health for each level as its score
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
    const string SCORE = "SCORE_";

    protected void Start()
    {
        DontDestroyOnLoad(gameObject);
        VictoryController.OnLevelClear.AddListener(OnRoundOverHandler);
    }

    void OnRoundOverHandler()
    {
        // A scene started with no level set has no name to keep a score under.
        if (SceneController.Level == null)
            return;

        int prevMaxScore = GetCurrentLevelScore();
        int newScore = HealthManager.Instance.CurrentHealth;

        // Only a strictly higher health is stored: a stored 3 and a finishing health of 5 writes
        // 5, while an equal value writes nothing.
        if (newScore > prevMaxScore)
        {
            SetLevelScore(SceneController.Level.UniqueName, newScore);
        }
    }

    public int GetCurrentLevelScore()
    {
        return SceneController.Level == null ? 0 : GetLevelScore(SceneController.Level);
    }

    public int GetLevelScore(Level level)
    {
        return GetLevelScore(level.UniqueName);
    }

    public int GetLevelScore(string uniqueLevelName)
    {
        // A level that was never saved reads as 0.
        return PlayerPrefs.GetInt(SCORE + uniqueLevelName, 0);
    }

    void SetLevelScore(string uniqueName, int score)
    {
        PlayerPrefs.SetInt(SCORE + uniqueName, score);
        PlayerPrefs.Save();
    }

    public int GetScoreSum()
    {
        int result = 0;
        foreach (string levelName in LevelsManager.LevelGroups.GetAllLevelNames())
        {
            result += GetLevelScore(levelName);
        }
        return result;
    }

    public void ResetAllScores()
    {
        foreach (string levelName in LevelData.GetAllLevelNames())
        {
            SetLevelScore(levelName, 0);
            LevelsManager.MarkAsNotCompleted(levelName);
        }
    }

    static LevelGroupList levelData;
    static public LevelGroupList LevelData
    {
        get
        {
            // Loaded on first use and cached in a static field; a failed load leaves the field
            // null, so the next access tries again.
            return levelData ?? (levelData = Resources.Load<LevelGroupList>("Levels/LevelGroupList"));
        }
    }
}
