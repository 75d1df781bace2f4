/*
 * Shared PlayerPrefs keys, display formats and score scales. Per-level keys are the level name
 * plus a postfix, so a level named Level1 stores its stars under Level1_STARS and its best score
 * under Level1_HIGHSCORE.
 */
using UnityEngine;

public class GameConstants {
	public const string PLAYER_PREFS_CURRENT_LEVEL = "CURRENT_LEVEL";
    public const string PLAYER_PREFS_STARS_POSTFIX = "_STARS";
    public const string PLAYER_PREFS_HIGHSCORE_POSTFIX = "_HIGHSCORE";
    public const string PLAYER_PREFS_SUCCESS = "SUCCESSES";
    public const string PLAYER_PREFS_FAILS = "FAILS";
    public const string TIME_FORMAT = "00:00";
    public const string LEVEL_NUMBER_FORMAT = "00";

    public const int FIDELITY_SCORE_SCALE = 800000; // Score distribution: 80% Fidelity, 20% Time
    public const int TIME_SCORE_SCALE = 200000;

    public const string SCORE_FORMAT = "000,000";
    public const string FIDELITY_FORMAT = "0.000";
}
