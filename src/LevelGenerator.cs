/*
 * Builds the level from prefab sections chained end to end, and handles restart and quit-to-menu.
 * Awake reads the EndPosition child of the starting section. It then spawns 30 random sections,
 * each placed at the previous section's EndPosition. Every section prefab therefore needs a child
 * with that exact name, or Find returns null and the read throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelGenerator : MonoBehaviour
{
    private const float CAR_DISTANCE_SPAWN_LEVEL_SECTION = 200f;

    [SerializeField] private Transform levelSectionStart;
    [SerializeField] private List<Transform> levelSectionList;
    private Vector3 lastEndPosition;

    private void Awake()
    {
        lastEndPosition = levelSectionStart.Find("EndPosition").position;

        int startingLevelSections = 30;
        for (int i = 0; i < startingLevelSections; i++)
        {
            SpawnLevelSection();
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void SpawnLevelSection()
    {
        // Random.Range with int bounds excludes the upper bound, so every index can be picked. An
        // empty list throws here.
        Transform chosenLevelSection = levelSectionList[Random.Range(0, levelSectionList.Count)];
        Transform lastLevelSectionTransform = SpawnLevelSectionAtPosition(chosenLevelSection, lastEndPosition);
        lastEndPosition = lastLevelSectionTransform.Find("EndPosition").position;
    }

    private Transform SpawnLevelSectionAtPosition(Transform levelSection, Vector3 spawnPosition)
    {
        Transform levelSectionTransform = Instantiate(levelSection, spawnPosition, Quaternion.identity);
        return levelSectionTransform;
    }

    public string MainMenu = string.Empty;
    public void RestartLevel()
    {
        // Reloading runs Awake again, which builds a fresh random chain of sections.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitGame()
    {
        // An empty MainMenu makes quitting do nothing.
        if(MainMenu != string.Empty)
        {
            SceneManager.LoadScene(MainMenu);
        }
    }
}
