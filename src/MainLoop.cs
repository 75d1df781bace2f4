/*
 * Drives each play round. Update, or SocketUpdate when the socket controller is enabled, steps the
 * running frame and refreshes fidelity and remaining time; Update also buffers the hit point to
 * ParseManager. CompleteLevel scores the round, saves highscore, stars and streaks, and shrinks
 * the wave to zero. It then resets the frame and regrows the wave. realTime, set by ResetLevel and
 * after each completion, is the round's start, and GetRemainingTime counts down from the level's
 * time limit against it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MainLoop : MonoBehaviour {


    public delegate void OnFrameCompleted();

    private float realTime = 0;
    private bool checkFrameEnded = false;

    public OnFrameCompleted onframeCompleted;

    private float fullWaveScale;

    /// <summary>
    /// Limits the ad in CompleteLevelCR to once for this component's lifetime.
    /// </summary>
    private bool adShownThisSession = false;

    void Awake()
    {
        // Targeting 60 fps
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        fullWaveScale = QuantumMoves.Frame.drawer.scaleWave;
    }

    public void ActivateQFrame(bool activate)
    {
        QuantumMoves.Frame.gameObject.SetActive(activate);
    }

    private void UpdateFidelity()
    {
        QuantumMoves.InGameGUI.SetFidelity = (float) QuantumMoves.Frame.qFrame.fidelity();
    }

    private void UpdateTime()
    {
        QuantumMoves.InGameGUI.SetTime = GetRemainingTime();
    }

    private void BuffHitPoint()
    {
        double roundFid = QuantumMoves.Frame.qFrame.fidelity();
        QPhysics.Point hitPoint = QuantumMoves.Frame.qFrame.getCurrentPointPhysics();
        double roundScreenX = hitPoint.x;
        double roundAmp = hitPoint.amp;
        double roundtime = hitPoint.dTime;

        ParseManager.instance.BuffHitPoint(roundScreenX, roundAmp, roundFid, roundtime);
    }

    /// <summary>
    /// Socket-driven counterpart of Update's step; it does not buffer hit points.
    /// </summary>
    public void SocketUpdate()
    {
        if (QuantumMoves.Frame != null && QuantumMoves.Frame.qFrame.running())
        {
            QuantumMoves.Frame.qFrame.updateSystemHook();
            UpdateFidelity();
            UpdateTime();
        }
    }

    void Update()
    {
        // Skipped while the socket is enabled, leaving stepping to SocketUpdate.
        if (!QuantumMoves.SocketController.socketEnabled && QuantumMoves.Frame != null && QuantumMoves.Frame.qFrame.running())
        {
            QuantumMoves.Frame.qFrame.updateSystemHook();
            UpdateFidelity();
            UpdateTime();
            BuffHitPoint();
        }
    }

    private void EndHit()
    {
        if (LevelManager.currentLevel == null)
        {
            return;
        }

        ParseManager.instance.FinishHit(LevelManager.currentLevel.GetLevelConfig().levelID);
    }

    public void ResetLevel()
    {
        realTime = Time.time;
        UpdateTime();
        UpdateFidelity();
    }

    private void FillWave()
    {
        StartCoroutine(FillWaveCR());
    }

    private IEnumerator FillWaveCR()
    {
        float waveScale = 0;
        while (waveScale < fullWaveScale)
        {
            QuantumMoves.Frame.drawer.scaleWave = waveScale;
            QuantumMoves.Frame.drawer.Draw();
            yield return null;
            // Adds fullWaveScale per 0.2 s of frame time, so the wave refills in about 0.2 s; at
            // 60 fps each frame adds about 8% of the full scale.
            waveScale += (Time.deltaTime / 0.2f) * fullWaveScale;
        }
        QuantumMoves.Frame.drawer.scaleWave = fullWaveScale;
    }

    public void CompleteLevel(IQMLevel level)
    {
        Debug.Log("Completelevel called");
        StartCoroutine(CompleteLevelCR(level));
    }

    private IEnumerator CompleteLevelCR(IQMLevel level)
    {
        bool completed = level.ResolveDelivery(QuantumMoves.Frame.qFrame);
        int currentLevel = QuantumMoves.LevelManager.GetCurrentLevel();

        float time = GetRemainingTime();
        double fidelity = QuantumMoves.Frame.GetScoreFidelity();

        float waveScale = fullWaveScale;

        int starsEarned = level.GetStarsEarned(QuantumMoves.Frame.qFrame);

        // The ad follows only a completed level with index above levels.Length - 5, e.g. index 16
        // or higher with 20 levels.
        if (!adShownThisSession && currentLevel > QuantumMoves.LevelManager.levels.Length - 5 && completed)
        {
            adShownThisSession = true;
            InGameAds.Instance.ShowAd();
        }

        float pauseTime = 0.4f;

        int totalScore = QuantumMoves.ScoreScreen.CalculateTotalScore(time, fidelity, level);

        int highscore = PlayerPrefs.GetInt(level.GetName() + GameConstants.PLAYER_PREFS_HIGHSCORE_POSTFIX);
        // An equal score does not count as beating the highscore.
        bool beatHighscore = highscore < totalScore;
        // epicLevel drives the dragger's Success animation and the extra pause; three stars
        // without a new highscore are shown as two.
        int epicLevel = starsEarned;
        if(starsEarned == 3 && !beatHighscore)
        {
            epicLevel--;
        }

        if (beatHighscore)
        {
            PlayerPrefs.SetInt(level.GetName() + GameConstants.PLAYER_PREFS_HIGHSCORE_POSTFIX, totalScore);
            highscore = totalScore;
            // A new highscore lengthens the wave shrink by 1 s per epic level, e.g. 3 stars gives
            // 0.4 + 3 = 3.4 s.
            pauseTime += 1f * epicLevel;
        }

        QuantumMoves.ScoreScreen.UpdateHighscore(totalScore, level.GetName());

        QuantumMoves.DataConsole.ReadingData();
        QuantumMoves.Frame.qFrame.stop();
        EndHit();

        QuantumMoves.Frame.dragger.circleDragger.SetInteger("Success", epicLevel);
        QuantumMoves.Frame.dragger.circleDragger.SetTrigger("Complete");

        // scaleTimer counts down from pauseTime and InverseLerp maps it to 1 down to 0, clamped,
        // so the wave shrinks linearly and the loop ends when the timer reaches 0.
        float scaleTimer = pauseTime;
        while (waveScale > 0)
        {
            scaleTimer -= Time.deltaTime;
            waveScale = Mathf.InverseLerp(0f, pauseTime, scaleTimer) * fullWaveScale;

            QuantumMoves.Frame.drawer.scaleWave = waveScale;
            QuantumMoves.Frame.drawer.Draw();
            yield return new WaitForEndOfFrame();
        }

        QuantumMoves.Frame.drawer.scaleWave = 0;

        QuantumMoves.Frame.dragger.Reset();
        QuantumMoves.Frame.drawer.Draw();

        QuantumMoves.DataConsole.StoppedDragging();

        QuantumMoves.InGameGUI.ShowHelpButton();

        if (completed)
        {
            // Success and fail counts are consecutive streaks: each outcome increments its own key
            // and zeros the other.
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_SUCCESS, PlayerPrefs.GetInt(GameConstants.PLAYER_PREFS_SUCCESS) + 1);
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_FAILS, 0);
            // The score screen and onframeCompleted fire only for levels found in the levels
            // array.
            if (currentLevel >= 0)
            {
                QuantumMoves.ScoreScreen.UpdateScorescreen();
                if (onframeCompleted != null)
                {
                    onframeCompleted();
                }
            }

			if(QuantumMoves.LevelManager.SaveStarEarned(level.GetName(), starsEarned))
			{
                QuantumMoves.InGameMenu.ScoreStars(level);
			}
            QMAnalytics.CompleteDelivery(fidelity, time, LevelManager.currentLevel.GetName() ,currentLevel);

            // The last level shows the end screen only while the endScreenShown key is 0; other
            // levels get the normal success menu.
            if (currentLevel == QuantumMoves.LevelManager.levels.Length - 1)
            {
                QuantumMoves.InGameMenu.ActivateEndScreen = (PlayerPrefs.GetInt("endScreenShown") == 0);
            }
            else
            {
                QuantumMoves.InGameMenu.SuccessfullCompletion();
            }
			QuantumMoves.InGameMenu.MoveMenu(IngameMenuController.Placement.up);
		}
		else
		{
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_SUCCESS, 0);
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_FAILS, PlayerPrefs.GetInt(GameConstants.PLAYER_PREFS_FAILS) + 1);
            // Failure shakes the camera for 0.5 s instead of moving the menu.
            Camera.main.transform.DOShakePosition(0.5f, 0.1f, 100, 90, false);
        }
        QuantumMoves.Frame.qFrame.reset();
        realTime = Time.time;
        UpdateTime();
        FillWave();
		
	}
    private float GetRemainingTime()
    {
        if(LevelManager.currentLevel == null)
        {
            return 0f;
        }
        // Clamped at 0, e.g. a 30 s limit after 35 s gives 0 rather than -5.
        return Mathf.Max(0f, LevelManager.currentLevel.GetTimeLimit() - (Time.time - realTime));
    }
}
