/*
 * Shows and hides the tutorial help panel for the current level. Opening the panel rebuilds one
 * indicator dot per help entry and starts the Animator on one entry's trigger. ChangeAnimation
 * then steps through the entries with wraparound, fading dots out and in. Hiding only slides and
 * scales the panel away.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class HelpBox : MonoBehaviour
{

    private int levelHelpSize;
    private int currentHelp;

    public RectTransform helpButton;
    public RectTransform helpBox;
    public Animator tutorialAnimation;
    private List<GameObject> activeDots = new List<GameObject>();
    public GameObject parentDots;
    public GameObject activeBackground;

    public void ShowHelpBox(bool show = true)
    {
        if (show)
        {
            QuantumMoves.InGameMenu.HideMenu();
            levelHelpSize = LevelManager.currentLevel.GetLevelConfig().levelHelpList.Count;
            // Destroy takes effect at the end of the frame, so the old dots are still children
            // while this loop runs. The list is cleared so that indices line up with the new dots
            // only.
            foreach (Transform child in parentDots.transform)
            {
                Destroy(child.gameObject);
            }
            activeDots.Clear();
            for (int i = 0; i < levelHelpSize; i++)
            {
                GameObject obj = Instantiate(activeBackground, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(parentDots.transform, false);
                activeDots.Add(obj);
            }
            // With more than 3 entries, the panel opens on the last one: for example, 5 entries
            // start at index 4. Otherwise it opens on index 0 with ContinueDefault set.
            if (levelHelpSize > 3)
            {
                currentHelp = levelHelpSize - 1;
                activeDots[currentHelp].GetComponent<Image>().DOFade(1, 0.4f);
                // The trigger name is the help entry's ToString, so the Animator needs a trigger
                // with that exact name.
                tutorialAnimation.SetTrigger(LevelManager.currentLevel.GetLevelConfig().levelHelpList[currentHelp].ToString());
            }
            else
            {
                currentHelp = 0;
                activeDots[currentHelp].GetComponent<Image>().DOFade(1, 0.4f);
                tutorialAnimation.SetBool("ContinueDefault", true);
                tutorialAnimation.SetTrigger(LevelManager.currentLevel.GetLevelConfig().levelHelpList[0].ToString());
            }
            helpBox.DOAnchorPos(new Vector2(0,0), 0.3f, true);
            helpBox.DOScale(Vector3.one, 0.3f);
            helpButton.DOJumpAnchorPos(new Vector2(-16, 130), 5f, 1, 0.3f);
        }
        else
        {
            helpBox.DOAnchorPos(new Vector2(-500, 130), 0.3f, true);
            helpBox.DOScale(Vector3.zero, 0.3f);
        }
    }

    public void ChangeAnimation(bool next)
    {
        // Manual paging clears ContinueDefault, which ShowHelpBox sets only for help lists of
        // three entries or fewer.
        tutorialAnimation.SetBool("ContinueDefault", false);
        int prevHelp = currentHelp;
        if (next)
        {
            currentHelp = currentHelp + 1;
        }
        else
        {
            currentHelp = currentHelp - 1;
        }
        // Indices wrap at both ends: with 3 entries, next from 2 gives 0, and previous from 0
        // gives 2.
        if (currentHelp >= levelHelpSize)
        {
            currentHelp = 0;
        }
        else if (currentHelp < 0)
        {
            currentHelp = levelHelpSize - 1;
        }
        // The previous dot fades before the new one, so when both are the same (a single entry), it
        // ends shown.
        activeDots[prevHelp].GetComponent<Image>().DOFade(0, 0.4f);
        activeDots[currentHelp].GetComponent<Image>().DOFade(1, 0.4f);
        tutorialAnimation.SetTrigger(LevelManager.currentLevel.GetLevelConfig().levelHelpList[currentHelp].ToString());
    }
}
