/*
 * Picks the grid texture for the current level: the level's group index from LevelsManager selects
 * the entry in gridTexture, so the list needs one texture per group.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridLoader : MonoBehaviour
{
    [SerializeField] private List<Texture> gridTexture;

    void Start()
    {
        MeshRenderer r = GetComponent<MeshRenderer>();
        int groupIndex, levelIndex;
        LevelsManager.LevelGroups.FindGroupLevelIndex(SceneController.Level.UniqueName, out groupIndex, out levelIndex);
        r.material.mainTexture = gridTexture[groupIndex];
    }
}
