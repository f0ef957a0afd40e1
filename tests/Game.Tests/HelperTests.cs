/*
 * Tests the helper types: ShapeDelays indexing and defaults, delays computed from collection
 * heights, LevelGroupList navigation and score gates, and list, string and component extension
 * methods. Only the lookup and component tests start the game; the others work on plain objects or
 * the level asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HelperTests
{
    [Fact]
    public void DelaysFallBackToTheDefaultForMissingAndZeroEntries()
    {
        // Index 0 gives the stored 5. Index 1 holds 0, and 2 and -1 are outside the list, so all
        // three give the default 3.
        var delays = new ShapeDelays(new List<int> { 5, 0 }, 3);
        Assert.Equal(new[] { 5, 3, 3, 3 }, new[] { delays[0], delays[1], delays[2], delays[-1] });

        Level level = LevelsManager.LevelGroups.GetLevel("Level1");
        Assert.Equal(new[] { 6, 6, 4 }, new[] { level.ShapeDelaysData[0], level.ShapeDelaysData[1], level.ShapeDelaysData[2] });
    }

    [Fact]
    public void DelaysAreSetFromEachCollectionsHeight()
    {
        // The copy is what gets changed, so the Level1 asset that the other tests read through
        // LevelGroups keeps its stored delays 6, 6, 4.
        Level level = Object.Instantiate(LevelsManager.LevelGroups.GetLevel("Level1"));
        level.SetShapeDelaysByHeight();
        ShapeDelays delays = level.ShapeDelaysData;
        Assert.Equal(new[] { 2, 4, 3 }, new[] { delays[0], delays[1], delays[2] });
    }

    [Fact]
    public void LevelListLookupsWithinAndAcrossGroups()
    {
        Play.StartGame();
        LevelGroupList list = LevelsManager.LevelGroups;
        Level[] levels = Array.ConvertAll(new[] { "Level1", "Level2", "Level3", "Level4" }, list.GetLevel);

        Assert.Same(levels[1], list.GetNextLevelFor(levels[0]));
        Assert.Same(levels[2], list.GetNextLevelFor(levels[1]));
        Assert.Null(list.GetNextLevelFor(levels[3]));
        Assert.True(list.IsLastLevel(levels[3]));
        Assert.False(list.IsLastLevel(levels[2]));
        Assert.Null(list.GetLevel("Level9"));
        Assert.Equal("Hard", list.GetGroupByLevelName("Level3").Name);
        int group, index;
        // Indices are zero-based: Level4 is the second level of the second group.
        Assert.True(list.FindGroupLevelIndex("Level4", out group, out index));
        Assert.Equal(new[] { 1, 1 }, new[] { group, index });

        // Level2's next level is Level3, in the Hard group. The saved scores fall short of that
        // group's requirement until SCORE_Level1 is raised to 4. Level4 has no next level, so it
        // gives false.
        Assert.True(list.HasEnoughScoreForNextLevel(levels[0]));
        Assert.False(list.HasEnoughScoreForNextLevel(levels[1]));
        Assert.False(list.HasEnoughScoreForNextLevel(levels[3]));
        PlayerPrefs.SetInt("SCORE_Level1", 4);
        Assert.True(list.HasEnoughScoreForNextLevel(levels[1]));
    }

    [Fact]
    public void ListAndStringExtensions()
    {
        var list = new List<int> { 4, 5, 6 };
        Assert.Contains(list.GetRandom(), list);
        Assert.Equal(5, list.GetAndRemove(1));
        Assert.Equal(new[] { 4, 6 }, list);

        // Without a comparison both ".txt" and ".TXT" are removed, leaving "a". With Ordinal the
        // trailing ".TXT" does not match, so nothing is removed. An empty suffix leaves the string
        // as it is.
        Assert.Equal("a", "a.txt.TXT".TrimEnd(".txt"));
        Assert.Equal("a.txt.TXT", "a.txt.TXT".TrimEnd(".txt", StringComparison.Ordinal));
        Assert.Equal("a.txt", "a.txt".TrimEnd(""));
    }

    [Fact]
    public void ComponentsAreDisabledInActiveChildrenOnly()
    {
        Play.StartGame();
        var root = new GameObject("Root");
        var active = new GameObject("Active");
        var hidden = new GameObject("Hidden");
        active.transform.SetParent(root.transform);
        hidden.transform.SetParent(root.transform);
        hidden.SetActive(false);
        var behaviours = new[] { root.AddComponent<PulsingEffect>(), active.AddComponent<PulsingEffect>(), hidden.AddComponent<PulsingEffect>() };

        // The hidden child's component must stay enabled, so the call has to skip inactive
        // children.
        root.DisableComponentsInChildren<PulsingEffect>();

        Assert.Equal(new[] { false, false, true }, Array.ConvertAll(behaviours, b => b.enabled));
    }
}
