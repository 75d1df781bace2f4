/*
 * Acts as a service locator. Awake finds one instance of each main scene component and stores it
 * in static fields that other scripts read as QuantumMoves.X. Start begins a new Parse run and
 * subscribes to login-close events, so user analytics are sent once a logged-in user has both
 * birth year and gender.
 */
using UnityEngine;
using System.Collections;

public class QuantumMoves : MonoBehaviour {
    public static MainLoop MainLoop;
    public static MainMenuBehaviour MainMenu;
    public static IngameMenuController InGameMenu;
    public static InGameGUI InGameGUI;
    public static LevelManager LevelManager;
    public static QMFrame Frame;
    public static DragTargetCreator DragTargetCreator;
    public static QMScoreScreen ScoreScreen;
    public static LoginPrompt LoginPrompt;
    public static SocketController SocketController;
    public static DataConsole DataConsole;

    void Awake()
    {
        // FindObjectOfType skips inactive objects, so a component that is missing or inactive at
        // this point leaves its static field null.
        MainLoop = FindObjectOfType<MainLoop>();
        MainMenu = FindObjectOfType<MainMenuBehaviour>();
        InGameMenu = FindObjectOfType<IngameMenuController>();
        InGameGUI = FindObjectOfType<InGameGUI>();
        LevelManager = FindObjectOfType<LevelManager>();
        Frame = FindObjectOfType<QMFrame>();
        SocketController = FindObjectOfType<SocketController>();
        DragTargetCreator = FindObjectOfType<DragTargetCreator>();
        ScoreScreen = FindObjectOfType<QMScoreScreen>();
        LoginPrompt = FindObjectOfType<LoginPrompt>();
        DataConsole = FindObjectOfType<DataConsole>();
    }

	// Use this for initialization
	void Start () {
        ParseManager.instance.CreateNewRun();
        LoginManager.OnClose += UpdateUserAnalytics;
        StartCoroutine(DeactivateQFrame());
	}

    void UpdateUserAnalytics(bool loggedIn)
    {
        if (loggedIn && Parse.ParseUser.CurrentUser != null && Parse.ParseUser.CurrentUser.ContainsKey("birthYear") && Parse.ParseUser.CurrentUser.ContainsKey("gender"))
        {
            QMAnalytics.SetUserData((Parse.ParseUser.CurrentUser.Get<int>("birthYear")), Parse.ParseUser.CurrentUser.Get<string>("gender"));
            // Unsubscribes only after the data is sent, so later login closes retry until a user
            // with both fields is present.
            LoginManager.OnClose -= UpdateUserAnalytics;
        }
    }


    IEnumerator DeactivateQFrame()
    {
        yield return new WaitForEndOfFrame();
    }
}
