/*
 * Pages through the child screens of screens one at a time, disabling the next and previous
 * buttons at the ends. CloseScience returns to the screen held in this class's own static
 * previousScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using static QuantumMoves;

public class ScienceScreenController : MonoBehaviour {

    public Button next;
    public Button previous;

    public Transform screens;

    int activeScreen;

    public static GameObject previousScreen = null;

    public static void SetPrevious (GameObject origin) {
        previousScreen = origin;
    }

    public void SetPreviousB (GameObject origin) {
        SetPrevious (origin);
    }

    public void CloseScience () {
        MainMenu.ActivateMenu (previousScreen);
    }

    /// <summary>
    /// Starts again at the first screen each time it is enabled.
    /// </summary>
    void OnEnable () {
        activeScreen = 0;
        updateScreens();
        updateButtons();
    }

    public void Next () {
        if (activeScreen < screens.childCount-1) {
            activeScreen++;
            updateScreens();
            updateButtons();
        }
    }

    public void Previous () {
        if (activeScreen > 0) {
            activeScreen--;
            updateScreens();
            updateButtons();
        }
    }

    /// <summary>
    /// Hides every screen, then shows the active one. The screens transform needs at least one
    /// child.
    /// </summary>
    void updateScreens () {
        for (int i = 0; i < screens.childCount; i++) {
            screens.GetChild(i).gameObject.SetActive(false);
        }
        screens.GetChild(activeScreen).gameObject.SetActive(true);
    }

    void updateButtons() {
        previous.interactable = activeScreen > 0;
        next.interactable = activeScreen < screens.childCount-1;
    }
}
