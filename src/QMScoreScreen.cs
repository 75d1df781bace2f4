/*
 * Computes a level's score, displays it, and shows the leaderboard. CalculateTotalScore stores the
 * level, time and fidelity, and UpdateScorescreen then animates them: fidelity drains into the
 * total first, then time. UpdateHighscore clears the leaderboard list and refills it through
 * ParseHighscore. Its callback shows the new-highscore banner when the signed-in player's entry
 * matches the last saved score. A login started here refreshes the leaderboard once the login
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static QuantumMoves;
using Parse;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class QMScoreScreen : MonoBehaviour {
    public UnityEngine.UI.Text scoreText;
    public Text timeText;
    public Text fidelityText;
    public Text timeScore;
    public Text fidelityScore;

    public Transform highscoreTransform;

    public GameObject login;
    public GameObject newHighscore;

    bool writingScore = false;

    IQMLevel currentLevel;
    ObscuredFloat currentTime;
    ObscuredDouble currentFidelity;
    ObscuredInt currentTotalScore;
    ObscuredInt tempScore = 0;
    ObscuredString tempLevel = string.Empty;

    public void ShowBlankScorescreen () {
        UpdateScoreTexts(0, 0, 0);
        this.gameObject.SetActive(true);
    }

    public void UpdateScorescreen () {
        StopAllCoroutines();
        
        this.gameObject.SetActive(true);

        StartCoroutine(UpdateScores());
    }

    /// <summary>
    /// Must run before UpdateScorescreen, which animates these stored values.
    /// </summary>
    public ObscuredInt CalculateTotalScore (float time, double fidelity, IQMLevel level) {
        currentLevel = level;
        currentTime = time;
        currentFidelity = fidelity;
        currentTotalScore = CalculateTimeScore(time) + CalculateFidelityScore(fidelity);
        return currentTotalScore;
    }

    ObscuredInt CalculateTimeScore(ObscuredFloat time) {
        if (currentLevel == null) {
            currentLevel = LevelManager.currentLevel;
        }
        // InverseLerp clamps to 0..1, so the score rises with time up to the level's limit and
        // stays at full scale beyond it. With a limit of 10, a time of 5 gives half of
        // TIME_SCORE_SCALE, floored.
        return Mathf.FloorToInt(Mathf.InverseLerp(0f, currentLevel.GetTimeLimit(), time)*GameConstants.TIME_SCORE_SCALE);
    }

    ObscuredInt CalculateFidelityScore(ObscuredDouble fidelity) {
        // Fidelity is squared before scaling, so a fidelity of 0.9 earns 0.81 of
        // FIDELITY_SCORE_SCALE, floored.
        return Mathf.FloorToInt(Mathf.Pow((float)fidelity, 2) * GameConstants.FIDELITY_SCORE_SCALE);
    }

    public void DeactivateScoreScreen () {
        StopAllCoroutines();
        writingScore = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scale and rotation are reset first so repeated bounces do not stack. The text punches for 2
    /// s, wobbles for 1 s, then shrinks to zero after a 2 s delay.
    /// </summary>
    void BounceNewHighscoreText() {
        newHighscore.transform.localScale = Vector3.one;
        newHighscore.transform.eulerAngles = Vector3.zero;

        newHighscore.transform.DOPunchScale(Vector3.one * 0.3f, 2f, 6, 1);
        newHighscore.transform.DOPunchRotation(Vector3.forward*10, 1f, 5, 3);
        newHighscore.transform.DOScale(0, 0.2f).SetDelay(2);
    }

    /// <summary>
    /// Shows the full values with a total of 0 for 1.2 s, moves fidelity into the total, pauses 1
    /// s, then moves time. Each phase ends by snapping to the exact figures.
    /// </summary>
    IEnumerator UpdateScores() {
        if (newHighscore.activeInHierarchy) {
            BounceNewHighscoreText();
        }

        writingScore = true;

        // Inside this method, these locals hide the Text fields that share their names.
        ObscuredInt timeScore = CalculateTimeScore(currentTime);
        ObscuredInt fidelityScore = CalculateFidelityScore(currentFidelity);
        ObscuredDouble shownFidelity = currentFidelity;
        ObscuredFloat shownTime = currentTime;
        ObscuredInt shownTotalScore = 0;

        UpdateScoreTexts(currentFidelity, currentTime, shownTotalScore);
        yield return new WaitForSeconds(1.2f);

        ObscuredDouble addedFidelity = 0;

        float scoreRate;
        // Moves one unit of fidelity per second, so a fidelity of 1 takes about a second.
        while (addedFidelity < currentFidelity && shownFidelity > 0) {
            yield return null;

            scoreRate = Time.deltaTime;
            addedFidelity += scoreRate;
            shownFidelity -= scoreRate;
            shownTotalScore = CalculateFidelityScore(addedFidelity);

            UpdateScoreTexts(shownFidelity, shownTime, shownTotalScore);
        }

        shownFidelity = 0;
        shownTotalScore = fidelityScore;
        UpdateScoreTexts(shownFidelity, shownTime, shownTotalScore);

        yield return new WaitForSeconds(1.0f);

        ObscuredFloat addedTime = 0;

        while (addedTime < currentTime && shownTime > 0) {
            yield return null;
            // Scaled by the time limit, so a full limit drains in about a second whatever its
            // length.
            scoreRate = Time.deltaTime * currentLevel.GetTimeLimit();
            shownTime -= scoreRate;
            addedTime += scoreRate;

            shownTotalScore = CalculateTimeScore(addedTime) + fidelityScore;

            UpdateScoreTexts(shownFidelity, shownTime, shownTotalScore);
        }

        UpdateScoreTexts(currentFidelity, currentTime, currentTotalScore);

        writingScore = false;
    }

    void UpdateScoreTexts(double fidelity, float time, int totalScore) {
        timeText.text = time.ToString(GameConstants.TIME_FORMAT);
        fidelityText.text = fidelity.ToString(GameConstants.FIDELITY_FORMAT);
        scoreText.text = totalScore.ToString(GameConstants.SCORE_FORMAT);

        // The per-part scores are recomputed from the shown values, so they count down as the
        // shown fidelity and time drain.
        fidelityScore.text = Mathf.FloorToInt(CalculateFidelityScore(fidelity)).ToString(GameConstants.SCORE_FORMAT);
        timeScore.text = Mathf.FloorToInt(CalculateTimeScore(time)).ToString(GameConstants.SCORE_FORMAT);
    }

    public void LoginHighscore () {
        MainMenu.OpenLogin();
        // Adding ReUpdateScore as a close handler means the leaderboard is requested again once
        // the login ends.
        LoginManager.OnClose += new LoginManager.CloseLoginEvent(ReUpdateScore);
    }

    void ReUpdateScore(bool isTrue = true) {
        UpdateHighscore(tempScore, tempLevel);
        // Removes itself so each login refreshes only once. A new delegate with the same target
        // and method matches the one that was added.
        LoginManager.OnClose -= new LoginManager.CloseLoginEvent(ReUpdateScore);
    }

    public void UpdateHighscore(int value, string level) {
        // Only positive values are remembered. The -1 from the blank score screen keeps the last
        // real score and level for the callback and ReUpdateScore.
        if (value > 0) {
            tempScore = value;
            tempLevel = level;
        }

        bool logged = ParseUser.CurrentUser != null;
        login.SetActive(!logged);

        ClearTransform(highscoreTransform);
        newHighscore.transform.DOKill();
        newHighscore.SetActive(false);

        ParseHighscore.instance.LeaderBoards(highscoreTransform, level, -1, 5, value, LeaderboardCallback);

        // The score goes to the competition only if the current level's victory conditions hold on
        // the frame.
        if (LevelManager.currentLevel.CheckVictoryConditions(QuantumMoves.Frame.qFrame)) {
            CompetitionManager.instance.saveScore(LevelManager.currentLevel.GetLevelConfig().levelID, value);
        }
    }

    void LeaderboardCallback(IList<IDictionary<string, object>> leaderBoard){
        IDictionary<string, object> playerData = null;
        for (int i = 0; i < leaderBoard.Count; i++) {
            // Takes the first entry flagged as the current user.
            if ((bool)leaderBoard[i]["currentUser"]) {
                playerData = leaderBoard[i];
                break;
            }
        }

        // The banner requires the player's leaderboard score to equal the last score, and that
        // score to reach the highscore stored in PlayerPrefs under the level name plus the
        // postfix. It bounces at once only while the menu is up; otherwise UpdateScores bounces it
        // the next time it runs with the banner active.
        if (playerData != null && (long)playerData["score"] == tempScore && tempScore >= PlayerPrefs.GetInt(tempLevel + GameConstants.PLAYER_PREFS_HIGHSCORE_POSTFIX)) {
            newHighscore.SetActive(true);
            if (InGameMenu.placement == IngameMenuController.Placement.up) {
                BounceNewHighscoreText();
            }
        }
    }

    void ClearTransform(Transform target) {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every child gets removed.
        for (int i = 0; i < target.childCount; i++) {
            Destroy(target.GetChild(i).gameObject);
        }
    }
}
