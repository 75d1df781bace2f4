/*
 * Adds a Facebook login that hands its token to Parse. When inactive, it hides the button and
 * separator text and does nothing else. Otherwise it initializes the SDK, or reuses an existing
 * one, and enables the button. A successful, non-cancelled login passes the token to Parse, then
 * logs errors and shows an alert, or reports success to LoginManager. Each LoginManager.OnOpen
 * event logs out any Facebook session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookLogin : MonoBehaviour {
	public Button fbButton;
	public Text orText;
	private List<string> perms = new List<string>(){"public_profile", "email"};
	public bool active = true;

    void Awake()    {
		if (!active) {
			fbButton.gameObject.SetActive(false);
			orText.gameObject.SetActive(false);
			// Returning here also skips the OnOpen subscription, so an inactive instance never
			// logs Facebook out.
			return;
		}

        if (!FB.IsInitialized) {
            FB.Init(InitCallback);
        } else {
            InitCallback();
            FB.ActivateApp();
        }
		LoginManager.OnOpen += Logout;
    }

	void OnDestroy() {
		// Removes the handler from the type-level event so it no longer calls into this destroyed
		// component.
		LoginManager.OnOpen -= Logout;
	}

    private void InitCallback()    {
		fbButton.interactable = true;
    }

	public void Login() {
		FB.LogInWithReadPermissions(perms, new FacebookDelegate<ILoginResult>(AuthCallback));
	}

	private void Logout() {
		if (FB.IsLoggedIn) FB.LogOut();
	}

	private void AuthCallback(ILoginResult result) {
        if (FB.IsLoggedIn && !result.Cancelled && result.Error == null) {
			AccessToken token = result.AccessToken;
			LoginManager.instance.isLoading = true;

			Parse.ParseFacebookUtils.LogInAsync(token.UserId, token.TokenString, token.ExpirationTime).ContinueWith(t => {
				if (t.IsFaulted) {
					for (int i = 0; i < t.Exception.InnerExceptions.Count; i++) {
						Debug.Log(t.Exception.InnerExceptions[i].Message);
					}
					LoginManager.instance.ShowAlert("Something went wrong, please try again.");
				} else {
					LoginManager.instance.LoggedInSuccess();
				}
			});
		}
	}
}
