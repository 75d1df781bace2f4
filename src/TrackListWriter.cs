/*
 * Builds the level select grid on each enable, reusing existing entries and instantiating the
 * prefab for extra levels, each numbered from 1 with its saved stars.
 */
using UnityEngine;

public class TrackListWriter : MonoBehaviour {

    public LevelGridEntryBehaviour levelGridEntryPrefab;

    void OnEnable()
    {
        WriteTrackList();
    }

    public void WriteTrackList()
    {
        RectTransform parentRect = GetComponent<RectTransform>();

        LevelConfig[] levelNames = QuantumMoves.LevelManager.GetLevels();

        LevelGridEntryBehaviour[] children = GetComponentsInChildren<LevelGridEntryBehaviour>();

        // Once a level has no stars, every later level is locked, though that level stays open;
        // stars 3, 0, 2 leave levels 1 and 2 open and lock level 3.
        bool lockSelection = false;
		for(int i=0; i < levelNames.Length; i++)
		{
            LevelConfig level = levelNames[i];
			if(i < children.Length)
			{
				children[i].Initialize(i+1, QuantumMoves.LevelManager.GetStarEarned(level.levelName), lockSelection, level);
			}
			else
			{
                LevelGridEntryBehaviour entry = Instantiate(levelGridEntryPrefab);
                entry.transform.SetParent(transform);
                entry.transform.localScale = Vector3.one;
				entry.Initialize(i+1, QuantumMoves.LevelManager.GetStarEarned(level.levelName), lockSelection, level);
			}
            int starsEarned = QuantumMoves.LevelManager.GetStarEarned(level.levelName);
            if (starsEarned <= 0)
			{
				lockSelection = true;
			}
		}
	}
}
