/*
 * One button in the level grid. Initialize fills in the name, a two-digit number (7 becomes "07"),
 * the star colours and the lock state. LoadLevel starts the stored level, resets the in-game menu,
 * shows the frame and hides the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGridEntryBehaviour : MonoBehaviour {

    public Text levelName;
    public Text levelNumber;
    public Transform starContainer;
    public GameObject lockedGraphic;

    private LevelConfig targetLevel;

	public void Initialize(int number, int starsAchieved, bool locked, LevelConfig level)
	{
        targetLevel = level;
        this.levelName.text = level.levelName;
        this.levelNumber.text = number.ToString(GameConstants.LEVEL_NUMBER_FORMAT);
		// The first three children of starContainer are used as star images: the first
		// starsAchieved turn white and the rest black, so 2 stars gives white, white, black.
		for (int i = 0; i < 3; i++)
		{
			if(i < starsAchieved)
			{
                starContainer.GetChild(i).GetComponent<Image>().color = Color.white;
			}
			else
			{
                starContainer.GetChild(i).GetComponent<Image>().color = Color.black;
			}
		}

		lockedGraphic.SetActive(locked);
		GetComponent<Button>().interactable = !locked;
	}

    public void LoadLevel()
    {
        QuantumMoves.LevelManager.StartLevel(targetLevel, 0);
        QuantumMoves.InGameMenu.PlayAgain();
        QuantumMoves.Frame.gameObject.SetActive(true);
        QuantumMoves.MainMenu.ActivateMenu(null);
    }

}
