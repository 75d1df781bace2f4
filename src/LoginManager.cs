using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Parse;

/// <summary>
/// The login screen: a name and password login, the alert, and the events other scripts follow.
/// </summary>
public class LoginManager : MonoBehaviour
{
    public static LoginManager instance;

    public delegate void OpenLoginEvent();
    public delegate void CloseLoginEvent(bool loggedIn);
    public static event OpenLoginEvent OnOpen;
    /// <summary>Raised when the screen closes, and once after the scene has started.</summary>
    public static event CloseLoginEvent OnClose;

    [System.Serializable]
    public class GUIElements
    {
        public GameObject loginScreen;
        public GameObject alertScreen;
        public Text alertText;
        public InputField username;
        public InputField password;
        public GameObject loader;
    }
    public GUIElements guiElements;

    public bool isLoading
    {
        get { return guiElements.loader.activeSelf; }
        set { MainThread.Run(() => guiElements.loader.SetActive(value)); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(AnnounceSession());
    }

    IEnumerator AnnounceSession()
    {
        // Every Start of the scene has run by the next frame.
        yield return null;
        if (OnClose != null) OnClose(ParseUser.CurrentUser != null);
    }

    void OnDestroy()
    {
        // The listeners belong to this scene's objects.
        OnOpen = null;
        OnClose = null;
    }

    public void OpenLogin()
    {
        guiElements.loginScreen.SetActive(true);
        if (OnOpen != null) OnOpen();
    }

    public void CloseLogin()
    {
        guiElements.loginScreen.SetActive(false);
        guiElements.loader.SetActive(false);
        if (OnClose != null) OnClose(ParseUser.CurrentUser != null);
    }

    public void Login()
    {
        isLoading = true;
        ParseUser.LogInAsync(guiElements.username.text, guiElements.password.text).ContinueWith(t =>
        {
            if (t.IsFaulted)
                ShowAlert("Wrong username or password.");
            else
                LoggedInSuccess();
        });
    }

    public void Logout()
    {
        ParseUser.LogOut();
        if (OnClose != null) OnClose(false);
    }

    /// <summary>May be called off the main thread.</summary>
    public void ShowAlert(string text)
    {
        MainThread.Run(() =>
        {
            guiElements.loader.SetActive(false);
            guiElements.alertText.text = text;
            guiElements.alertScreen.SetActive(true);
        });
    }

    public void CloseAlert()
    {
        guiElements.alertScreen.SetActive(false);
    }

    /// <summary>May be called off the main thread.</summary>
    public void LoggedInSuccess()
    {
        MainThread.Run(CloseLogin);
    }
}
