/*
 * Drives the in-game HUD: the timer text, fidelity percentage, star markers on the fidelity bar,
 * and the level name and number. It also decides whether the help panel opens by itself, using
 * PlayerPrefs success and fail counts. Star markers are pooled under starContainer, and help
 * display is handed to the HelpBox on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static QuantumMoves;
using Parse;

public class InGameGUI : MonoBehaviour
{
    public Image fidelityBar;
    public Text timerText;

    float timeLeft;

    public Transform starContainer;
    public FidelityBarStarBehaviour starPrefab;
    public RectTransform helpButton;

    bool newFeature = false;

    public Text helpBoxText;

    public Text percentageFidelity;

    public RectTransform levelInfo;
    public Text levelNumber;
    public Text levelName;

    public GameObject animationHand;

    public HelpBox helpBox;

    void Start()
    {
        helpBox = GetComponent<HelpBox>();

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    public float SetTime
    {
        set
        {
            // The value is multiplied by 100 before formatting with GameConstants.TIME_FORMAT.
            timerText.text = (value * 100).ToString(GameConstants.TIME_FORMAT);
        }
    }

    public float SetFidelity
    {
        set
        {
            // A fraction becomes a two-decimal percentage: 0.1234 shows as "12.34%".
            percentageFidelity.text = (value * 100f).ToString("0.00") + "%";
        }
    }

    public void SetFidelityStars(double[] targets)
    {
        // Markers already under starContainer are reused in order. More are instantiated when
        // there are more targets than markers, and markers beyond the target count are
        // deactivated.
        FidelityBarStarBehaviour[] temp = starContainer.GetComponentsInChildren<FidelityBarStarBehaviour>();

        for (int i = 0; i < targets.Length; i++)
        {
            FidelityBarStarBehaviour t;
            if (i < temp.Length)
            {
                t = temp[i];
                t.gameObject.SetActive(true);
            }
            else
            {
                t = Instantiate(starPrefab);
                t.transform.SetParent(starContainer);
                t.transform.localScale = Vector3.one;
            }
            t.Setup(targets[i]);
            // Offsets are copied from the prefab after reparenting, so that every marker gets the
            // same stretch as the prefab inside the container.
            t.GetComponent<RectTransform>().offsetMin = starPrefab.GetComponent<RectTransform>().offsetMin;
            t.GetComponent<RectTransform>().offsetMax = starPrefab.GetComponent<RectTransform>().offsetMax;
        }

        if (temp.Length > targets.Length)
        {
            for (int i = targets.Length; i < temp.Length; i++)
            {
                temp[i].gameObject.SetActive(false);
            }
        }
    }

    public string SetLevelName
    {
        set
        {
            levelName.text = value;
            // The level number is the config's 1-based position in LevelManager.levels. If the
            // config is not found, IndexOf returns -1, which shows as 0.
            levelNumber.text = (System.Array.IndexOf(QuantumMoves.LevelManager.levels, LevelManager.currentLevel.GetLevelConfig()) + 1).ToString();
        }
    }

    public void LearnMore()
    {
        // The science menu is not opened while the frame is running.
        if (Frame.qFrame.running())
            return;
        MainMenuBehaviour.SetPrevious(null);
        MainMenu.ActivateMenu(MainMenu.science);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            newFeature = true;
        }
    }

    public void ShowHelpButton()
    {
        // Help opens by itself for early players: fewer than 5 successes, fewer than 3 fails, and
        // no star on "Move This".
        if (PlayerPrefs.GetInt(GameConstants.PLAYER_PREFS_SUCCESS) < 5 && PlayerPrefs.GetInt(GameConstants.PLAYER_PREFS_FAILS) < 3 && QuantumMoves.LevelManager.GetStarEarned("Move This") < 1)
        {
            helpBox.ShowHelpBox();
        }
        else if (PlayerPrefs.GetInt(GameConstants.PLAYER_PREFS_FAILS) > 8)
        {
            // After more than 8 fails, the counter goes back to 0 before help opens, so help opens
            // again only once the count passes 8 again.
            PlayerPrefs.SetInt(GameConstants.PLAYER_PREFS_FAILS, 0);
            helpBox.ShowHelpBox();
        }
        else
        { 
            helpButton.DOJumpAnchorPos(new Vector2(-16, 130), 5f, 1, 0.3f, true);
        }
    }

    public void ShowLevelInfo(bool show)
    {
        if (show)
        {
            // The panel slides to y = -65 when shown and back to y = 20 when hidden, with
            // different easing each way.
            levelInfo.DOAnchorPos(new Vector2(0, -65), 0.5f).SetEase(Ease.OutQuad);
        }
        else
        {
            levelInfo.DOAnchorPos(new Vector2(0, 20), 0.5f).SetEase(Ease.InBack);
        }
    }
}
