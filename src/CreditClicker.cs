/*
 * Counts clicks on this element and, on the tenth, either wipes PlayerPrefs and rewrites the track
 * list when no Parse user is logged in, or saves one star for every level. The count restarts when
 * more than 10 seconds have passed since the first click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static QuantumMoves;
using Parse;

public class CreditClicker : MonoBehaviour, IPointerClickHandler
{

	int clicks;

	float timeStarted;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (clicks < 0)
			return;
		if (clicks == 0)
			timeStarted = Time.time;
		clicks += 1;
		if (clicks >= 10)
		{
			if (ParseUser.CurrentUser == null) {
				PlayerPrefs.DeleteAll ();
				MainMenu.trackList.WriteTrackList ();
			} else {
				OneStarEachLevel ();
			}
			// Setting -1 makes the guard at the top ignore every later click, and keeps the
			// timeout check below from resetting the count.
			clicks = -1;
			Destroy(this);
		}
		// The check runs after counting, so a late click still counts before the reset; for
		// example, a sixth click at 12 seconds drops the count to 0.
		if (Time.time - timeStarted > 10f && clicks > 0)
			clicks = 0;
	}
	void OneStarEachLevel() {
		LevelConfig[] _levels = QuantumMoves.LevelManager.levels;
		foreach (LevelConfig item in _levels) {
			QuantumMoves.LevelManager.SaveStarEarned(item.levelName, 1);
		}
		MainMenu.trackList.WriteTrackList ();
	}
}
