/*
 * Level group asset exposing a name, a color, the total score needed to unlock it, a coin reward
 * for finishing all its levels, and its levels.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class LevelGroup : ScriptableObject
{
    [SerializeField]
    private string groupName;

    [SerializeField]
    private Color color;

    [SerializeField]
    private int scoreToUnclock;

    [SerializeField]
    private int coinsReward;

    [SerializeField]
    private List<Level> levels;

    /// <summary>
    /// LevelGroupList looks levels up by these names and uses the found index on Levels, so the
    /// entries must be in the same order as levels.
    /// </summary>
    public List<string> InternalLevelNames;

    public string Name
    {
        get
        {
            return this.groupName;
        }
    }

    public Color Color
    {
        get
        {
            return this.color;
        }
    }

    public int ScoreToUnlock
    {
        get
        {
            return this.scoreToUnclock;
        }
    }

    public int CoinsReward
    {
        get
        {
            return this.coinsReward;
        }
    }

    public List<Level> Levels
    {
        get
        {
            return this.levels;
        }
    }
}
