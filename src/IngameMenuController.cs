/*
 * Moves an in-game menu between three placements and manages its level navigation and star
 * display. MoveMenu is the only place that changes placement: ButtonCall steps it up or down,
 * HideMenu and Home lower it, NextLevel, PreviousLevel and PlayAgain set it to middle, and a click
 * outside the menu or a frame starting to propagate hides it. Each move tweens the drop and nav
 * menus to the positions Start computed for that placement, then refreshes the navigation buttons.
 * Stars are either set at once by SetStarsEarned or revealed one by one by a coroutine. Both share
 * starsCoroutine, so a reset stops a reveal that is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using static QuantumMoves;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class IngameMenuController : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler{
    /// <summary>
    /// The values double as indices into dropMenuPos and navMenuPos, so their order matters: up is
    /// 0, middle is 1 and down is 2.
    /// </summary>
    public enum Placement {up, middle, down};

    [Header ("Menues")]
    public Button topButton;

    public Button bottomButton;
    private Vector2[] dropMenuPos;
    private Vector2[] navMenuPos;

    [Header ("Navigation")]
    public Button retryButton;

    public Button previousButton;
    public Button nextButton;

    public RectTransform dropMenu;
    public RectTransform navMenu;

    public GameObject tutorialInfo;
    public GameObject showHintButton;
    public Text tutorialInfoTitle;
    public Text tutorialInfoText;

    public GameObject toggleDismissHelp;

    public GameObject endScreen;
    public Text endScreenInfo;
    public Text endScreenButton;

    public Text funFactText;

    Coroutine starsCoroutine;

    bool moveMenu = false;
    /// <summary>
    /// True while the pointer is over this menu. Update uses it to tell a click on the menu from a
    /// click outside it.
    /// </summary>
    bool hasFocus = false;

    public QMScoreScreen qmScoreScreen;
    public GameObject tutorialConclusion;

    public Placement placement = Placement.down;

    // Player Score
    public Image star1;
    public Image star2;
    public Image star3;

    /// <summary>
    /// Steps the menu one placement up or down and does nothing while the dragger is enabled.
    /// Moving to up first shows a blank score screen and requests the leaderboard with value -1.
    /// UpdateHighscore treats -1 as no new score, so the last saved score is kept.
    /// </summary>
    public void ButtonCall (bool up) {
        if (QuantumMoves.Frame.dragger.isEnabled)
            return;
        Placement target = up ? placement - 1 : placement + 1;

        if (target == Placement.up)
        {
            qmScoreScreen.ShowBlankScorescreen();
            qmScoreScreen.UpdateHighscore(-1, LevelManager.currentLevel.GetName());
        }

        MoveMenu (target);
    }

    void Start () {
       // Both arrays are indexed by Placement. Middle keeps the drop menu's offset from the nav
       // menu while the nav menu moves to zero, and down is the starting layout. Example: drop at
       // (0,-300) and nav at (0,-100) give a middle of (0,-200).
       dropMenuPos = new Vector2[] { new Vector2(-20, 0), dropMenu.anchoredPosition - navMenu.anchoredPosition, dropMenu.anchoredPosition };
       navMenuPos = new Vector2[] { Vector2.zero, Vector2.zero, navMenu.anchoredPosition };

        // When the frame starts propagating, the menu is hidden.
        Frame.qFrame.onStartPropagating += new QFrame.OnStartPropagating(HideMenu);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hasFocus = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hasFocus = false;
    }

    void Update()
    {
        // A click while the menu is at middle and the pointer is not over it closes the menu.
        if (Input.GetMouseButtonDown(0) && placement == Placement.middle && !hasFocus)
            HideMenu();
    }

    // Hide/Show menu buttons
    public void HideTutorialBoxes () {
        tutorialInfo.SetActive (false);
        showHintButton.SetActive(false);
    }

    public void HideMenu () {
        MoveMenu (IngameMenuController.Placement.down);
        QuantumMoves.InGameGUI.ShowLevelInfo (false);
    }

    /// <summary>
    /// Replaces the previous button with the retry button and enables next with a bounce. Previous
    /// is made interactable while hidden, so it works once NextLevel or PlayAgain shows it again.
    /// </summary>
    public void SuccessfullCompletion()
    {
        previousButton.interactable = true;
        retryButton.gameObject.SetActive(true);
        previousButton.gameObject.SetActive(false);
        nextButton.interactable = true;
        
        nextButton.animator.SetTrigger("BounceScale");
    }

    /// <summary>
    /// Both menus tween over 0.3 s and snap to whole units. Every call ends in
    /// CheckNavigationButtons, so the buttons follow whichever level is current at that moment.
    /// </summary>
    public void MoveMenu(Placement target)
    {
        QuantumMoves.InGameGUI.helpBox.ShowHelpBox(false);

        Placement previousPosition = placement;
        placement = target;

        if (target == Placement.up)
        {
            UpdateFunFact();

            // A negative level index gets the tutorial conclusion instead of the score screen.
            if (QuantumMoves.LevelManager.GetCurrentLevel() < 0) {
                qmScoreScreen.gameObject.SetActive(false);
                tutorialConclusion.SetActive(true);
            }
            else {
                tutorialConclusion.SetActive(false);
            }
        }

        dropMenu.DOAnchorPos(dropMenuPos[(int)placement], 0.3f, true);
        navMenu.DOAnchorPos(navMenuPos[(int)placement], 0.3f, true);

        // The arrow that would move past the end is disabled: top at up, bottom at down.
        topButton.interactable = placement != Placement.up;
        bottomButton.interactable = placement != Placement.down;

        CheckNavigationButtons(QuantumMoves.LevelManager.GetCurrentLevel());
    }

    public void ShowStars(IQMLevel level) {
        SetStarsEarned(QuantumMoves.LevelManager.GetStarEarned(level.GetName()));
    }

    /// <summary>
    /// Resets to zero stars first, which also stops any reveal still running, then reveals the
    /// earned stars one by one.
    /// </summary>
    public void ScoreStars(IQMLevel level) {
        SetStarsEarned(0);
        starsCoroutine = StartCoroutine (ScoreStars(QuantumMoves.LevelManager.GetStarEarned(level.GetName())));
    }

    /// <summary>
    /// Every 0.3 s the next star turns white if its index is below starsEarned, otherwise black.
    /// With 2 stars, star1 and star2 light at 0.3 s and 0.6 s, and star3 turns black at 0.9 s. The
    /// punch plays only when the menu is not at down.
    /// </summary>
    IEnumerator ScoreStars(int starsEarned) {
        Image[] stars = new Image[] { star1, star2, star3 };
        for(int i = 0; i < stars.Length; i++ ) {
            yield return new WaitForSeconds(0.3f);
            if (starsEarned-1 >= i) {
                stars[i].color = Color.white;
                if(placement != Placement.down)
                    stars[i].transform.DOPunchScale(Vector3.one,0.2f, 0,0.5f);
            }
            else {
                stars[i].color = Color.black;
            }
        }
    }

    /// <summary>
    /// Stops a running reveal so it cannot overwrite these colors later. A count of 0 makes all
    /// stars black, and 3 or more makes all white.
    /// </summary>
    public void SetStarsEarned (int count) {
        if (starsCoroutine != null){
            StopCoroutine(starsCoroutine);
        }

        Image[] stars = new Image[] { star1, star2, star3 };
        for (int i = 0; i < stars.Length; i++) {
            if (count-1 >= i) {
                stars[i].color = Color.white;
            }
            else {
                stars[i].color = Color.black;
            }
        }
    }

    public void SetMenuPos (Vector2 targetPos) {
        dropMenu.anchoredPosition = targetPos;
    }

    void SetNavMenuPos (Vector2 targetPos) {
        navMenu.anchoredPosition = targetPos;
    }

    // Buttons to load content
    public void NextLevel () {
        // The retry/previous swap happens before the star check, so it applies even when the level
        // does not advance.
        retryButton.gameObject.SetActive(false);
        previousButton.gameObject.SetActive(true);

        // If the current level has no stars, nothing else happens.
        if (QuantumMoves.LevelManager.GetStarEarned(LevelManager.currentLevel.GetName()) < 1)
            return;

        MoveMenu (Placement.middle);

        QuantumMoves.InGameGUI.ShowLevelInfo (true);
        QuantumMoves.InGameGUI.ShowHelpButton();
		QuantumMoves.LevelManager.StartLevel (LevelManager.currentLevel.GetNextLevel(),1);

        // Checked again after StartLevel so the buttons reflect the new level.
        CheckNavigationButtons(QuantumMoves.LevelManager.GetCurrentLevel());
    }

    public void PreviousLevel () {
        MoveMenu (Placement.middle);

        int current = QuantumMoves.LevelManager.GetCurrentLevel();

        // Only a level above index 0 has a predecessor to start.
        if (current > 0)
            QuantumMoves.LevelManager.StartLevel (current - 1, -1);

        // Read again because StartLevel changes the current level.
        current = QuantumMoves.LevelManager.GetCurrentLevel();
        CheckNavigationButtons(current);
    }

    public void PlayAgain()
    {
        retryButton.gameObject.SetActive(false);
        previousButton.gameObject.SetActive(true);

        QuantumMoves.InGameGUI.ShowLevelInfo(true);

        MoveMenu(Placement.middle);
    }

    /// <summary>
    /// Changes the visibility and interactability of nav buttons.
    /// Next level button is enabled when the current level is scored at least 1 star
    /// When the level is negative the function returns true as the next button will still be visible
    /// </summary>
    /// <returns><c>true</c> if the next button should be visible, <c>false</c> otherwise.</returns>
    /// <param name="currentLevel">Current level</param>
    public bool CheckNavigationButtons(int currentLevel)
    {
        // A negative level returns true and leaves both buttons as they are.
        if (currentLevel < 0)
            return true;
        
        previousButton.interactable = currentLevel > 0;

        // Next is allowed only before the last level and only once the current level has at least
        // one star.
        bool enabled = currentLevel < QuantumMoves.LevelManager.levels.Length - 1 && QuantumMoves.LevelManager.GetStarEarned(LevelManager.currentLevel.GetName()) > 0;

        // Is the level the tutorial? Then its victory condition is 3 stars
        enabled = currentLevel == -1 ? QuantumMoves.LevelManager.GetStarEarned(LevelManager.currentLevel.GetName()) == 3 : enabled;
		
		nextButton.interactable = enabled;

		return enabled;
    }

    /// <summary>
    /// Clears the back target and opens the science menu.
    /// </summary>
    public void LearnMore () {
        MainMenuBehaviour.SetPrevious (null);
        MainMenu.ActivateMenu (MainMenu.science);
    }

    /// <summary>
    /// Home
    /// </summary>
    public void Home () {
        // Set buttons for next time
        retryButton.gameObject.SetActive(false);
        previousButton.gameObject.SetActive(true);

        // Clears the back target, leaves the game frame, opens the track list and lowers the menu.
        MainMenuBehaviour.SetPrevious (null);
        QuantumMoves.MainLoop.ActivateQFrame (false);
        MainMenu.ActivateMenu (MainMenu.tracks);

        MoveMenu (Placement.down);
    }

    /// <summary>
    /// This property can only be set. Showing the end screen stores endScreenShown as 1 in
    /// PlayerPrefs; hiding it leaves that key alone.
    /// </summary>
    public bool ActivateEndScreen {
        set {
            endScreen.SetActive(value);

            if (value)
            {
                PlayerPrefs.SetInt("endScreenShown", 1);
            }
        }
    }

    /// <summary>
    /// Picks a random fact each time the menu moves up.
    /// </summary>
    void UpdateFunFact () {
        funFactText.text = Localization.GetFunFact ();
    }
}
