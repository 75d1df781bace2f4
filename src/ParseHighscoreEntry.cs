/*
 * Fills one leaderboard row from a rank, name and score, and tints its background when the row is
 * the current user's.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: rank, name (cut by the NameTruncater on it) and score.
/// </summary>
public class ParseHighscoreEntry : MonoBehaviour, IParseHighscoreEntry
{
    public Text rankText;
    public Text nameText;
    public Text scoreText;
    public Image background;
    public Color currentUserColor = new Color(1, 0.9f, 0.5f);

    /// <summary>
    /// Called on the prefab itself: it clones the prefab, parents the clone under target while
    /// keeping its local layout, and fills the clone, not the prefab.
    /// </summary>
    public GameObject CreateEntry(long rank, string user, long score, Transform target, bool currentUser)
    {
        ParseHighscoreEntry entry = Instantiate(this);
        entry.transform.SetParent(target, false);
        entry.rankText.text = rank.ToString();
        entry.nameText.text = user;
        entry.scoreText.text = score.ToString(GameConstants.SCORE_FORMAT);
        if (currentUser)
            entry.background.color = currentUserColor;
        return entry.gameObject;
    }
}
