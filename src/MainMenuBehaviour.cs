/*
 * Drives the main menu. ActivateMenu switches between the game view (a null target), the main
 * screen and the panels of the more menu. Escape returns to the main screen, or quits from it. The
 * static previousScreen holds the screen Back returns to. Closing the login toggles the login and
 * logout buttons to match the login result.
 */
using UnityEngine;
using UnityEngine.UI;
using static QuantumMoves;

public class MainMenuBehaviour : MonoBehaviour {

    public GameObject main;
    public GameObject science;

    public RectTransform panels;

    public MoreMenuController moreMenu;

    public Image panelBackground;

    [System.Serializable]
    public class MenuButtons {
        public Button loginButton;
        public Button logoutButton;
        public Button Quit;
    }
    public MenuButtons menuButtons;

    public TrackListWriter trackList;

    public GameObject tracks;

    public bool fromGame;

    void Start () {
        LoginManager.OnClose += new LoginManager.CloseLoginEvent(Login);
    }

    void Update () {
        // Escape quits from the main screen. Anywhere else, it resets the frame and returns to the
        // main screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (MainMenu.main.activeSelf) {
                Application.Quit();
            }
            else {
                Frame.Reset();
                MainMenu.ActivateMenu(main);
                Frame.gameObject.SetActive(false);
            }
        }
    }

    public static GameObject previousScreen = null;

    public static void SetPrevious(GameObject origin) {
        previousScreen = origin;
    }

    public void SetPreviousB (GameObject origin) {
        SetPrevious (origin);
    }

    public void Back () {
        MainMenu.ActivateMenu (previousScreen);
    }

    /// <summary>
    /// A null target means in game: the frame is activated, and the more menu, main screen and
    /// panel background are hidden. The main screen is shown directly; any other target opens as a
    /// panel of the more menu.
    /// </summary>
    public void ActivateMenu(GameObject target) {
        QuantumMoves.MainLoop.ActivateQFrame(target == null);
        bool inGame = target == null;
        bool mainMenu = target == MainMenu.main;

        moreMenu.gameObject.SetActive(!inGame && !mainMenu);
        MainMenu.main.SetActive (!inGame && mainMenu);
        panelBackground.GetComponent<Image>().enabled = !inGame;

        if (!inGame) {
            if (mainMenu)
                target.SetActive(true);
            else
                moreMenu.ActivatePanel(target);
        }
    }

    public void OpenLogin () {
        LoginManager.instance.OpenLogin ();
    }

    void Login (bool login) {
        menuButtons.loginButton.gameObject.SetActive(!login);
        menuButtons.logoutButton.gameObject.SetActive(login);
    }

    public void Continue () {
        // PlayerPrefs.GetInt returns 0 when the key is absent, so with no saved progress the level
        // at index 0 starts.
        int level = PlayerPrefs.GetInt (GameConstants.PLAYER_PREFS_CURRENT_LEVEL);

        ActivateMenu (null);
        QuantumMoves.LevelManager.StartLevel (level, 0);
    }

    public void ClearProgress () {
        // Removes every PlayerPrefs key, including the saved level and the per-level highscores.
        PlayerPrefs.DeleteAll ();
    }

    public void SkipToBringHomeWater () {
        MainMenu.ActivateMenu (null);

        // Searches by level name. If no level matches, the game view is still activated but no
        // level starts.
        for (int i = 0; i < QuantumMoves.LevelManager.levels.Length; i++) {
            if (QuantumMoves.LevelManager.levels[i].levelName == "Bring Home Water") {
                QuantumMoves.LevelManager.StartLevel (QuantumMoves.LevelManager.levels[i], 0);
                break;
            }
        }
    }

    public void VisitOnline () {
        Application.OpenURL ("https://www.studio.example/");
    }

    public void Quit () {
        Application.Quit ();
    }
}
