/*
 * Slides a login prompt over a dimmed background after a number of completed frames, unless a
 * Parse user is signed in. Each dismissal makes the next wait longer.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using DG.Tweening;
using static QuantumMoves;

public class LoginPrompt : MonoBehaviour {

    Vector2[] anchorPos;
    bool dismissLogin;
	int dismisses;
    int completionTick = 5;

    public Image dimmedBackground;
    Color initDim;

    // Use this for initialization
    void Start () {
        initDim = dimmedBackground.GetComponent<Image>().color;
        // Index 0 is the shown position at zero. Index 1 is the starting position raised by 5
        // units.
        anchorPos = new Vector2[] {Vector2.zero, new Vector2(gameObject.GetComponent<RectTransform>().anchoredPosition.x, gameObject.GetComponent<RectTransform>().anchoredPosition.y+5)};

        // Counts launches. Every second launch resets dismissLogin to 0 and restarts the counter.
        PlayerPrefs.SetInt("gameStart", PlayerPrefs.GetInt("gameStart") + 1);
        if(PlayerPrefs.GetInt("gameStart") >= 2) {
            PlayerPrefs.SetInt("dismissLogin", 0);
            PlayerPrefs.SetInt("gameStart", 0);
        }

        QuantumMoves.MainLoop.onframeCompleted += new MainLoop.OnFrameCompleted(CountFrameCompletion);
    }


    /// <summary>
    /// A value of 0 slides the prompt in and fades the background to alpha 0.79. A value of 1
    /// restores the initial color and hides the background.
    /// </summary>
    public void SlidePrompt(int posValue = 0) {
        if (ParseUser.CurrentUser != null)
            return;
        
        transform.GetComponent<RectTransform>().DOAnchorPos(anchorPos[posValue], 0.8f, true).SetEase(Ease.OutBounce);
        if (posValue == 0) {
            dimmedBackground.DOColor(new Color(initDim.r, initDim.g, initDim.b, 0.79f), 0.3f);
            dimmedBackground.gameObject.SetActive(true);
        }
        else if (posValue == 1) {
            dimmedBackground.GetComponent<Image>().color = initDim;
            dimmedBackground.gameObject.SetActive(false);
        }
    }

    public void DismissLogin() {
	    dismisses++;
	    // Each dismissal adds five to the number of completed frames before the next prompt: 5,
	    // then 10, then 15.
	    completionTick = (5 * dismisses);
	}

    public void OpenLogin() {
        InGameMenu.qmScoreScreen.LoginHighscore();
    }

    void CountFrameCompletion() {
        // Once the count reaches zero, every further completion calls SlidePrompt again.
        completionTick--;
        if (completionTick <= 0)
            SlidePrompt();
    }
}
