/*
 * Holds the level list and starts levels. Every StartLevel overload ends in the IQMLevel version,
 * which loads the level into the frame, sets it up, resets timing and GUI, and records the level's
 * index in PlayerPrefs. Stars are kept per level name in PlayerPrefs and are never lowered.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public LevelConfig[] levels;

    public static IQMLevel currentLevel;

	public IQMLevel StartLevel(IQMLevel level, int direction)
	{
		// Starting is refused, returning null, while the frame's MovementCheck is true.
		if (QuantumMoves.Frame.MovementCheck())
		{
            return null;
		}
        currentLevel = level;
        QuantumMoves.Frame.LoadLevel(level.GetLevelConfig().levelName, direction);
        currentLevel.Setup();

        QuantumMoves.MainLoop.ResetLevel();

        QuantumMoves.InGameGUI.SetFidelityStars(level.GetLevelConfig().starLimits);
        QuantumMoves.InGameGUI.SetLevelName = currentLevel.GetName();

        QuantumMoves.InGameMenu.ShowStars(level);

        // A level not found in the levels array gives -1 and is not saved as the current level.
        int levelIndex = GetCurrentLevel();
		if(levelIndex >= 0)
		{
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_CURRENT_LEVEL, levelIndex);
        }

		return currentLevel;
	}

	public IQMLevel StartLevel(LevelConfig level, int direction)
	{
		return StartLevel(new QMLevel(level), direction);
    }

    public IQMLevel StartLevel(int level, int direction)
    {
        return StartLevel(levels[level], direction);
    }

	public int GetCurrentLevel()
	{
        if(currentLevel == null)
        {
            return -1;
        }
        for (int i = 0; i < levels.Length; i++)
		{
			if(levels[i] == currentLevel.GetLevelConfig())
			{
				return i;
			}
		}
		return -1;
	}
	
	public LevelConfig[] GetLevels()
	{
		return levels;
	}

    public int GetStarEarned(string levelName)
    {
        return PlayerPrefs.GetInt(levelName + GameConstants.PLAYER_PREFS_STARS_POSTFIX);
    }

    public bool SaveStarEarned(string levelName, int stars)
    {
        // A missing key reads as 0, so any positive count is saved the first time; returns whether
        // the record rose.
        int savedStars = GetStarEarned(levelName);
        if (stars <= savedStars)
        {
            return false;
        }
        PlayerPrefs.SetInt(levelName + GameConstants.PLAYER_PREFS_STARS_POSTFIX, stars);
        return true;
    }
}
