/*
 * Holds the English texts for the scene's labels, each under an ID_ key, in one shared table.
 * Instance is built once, on first use of the class, and the private constructor allows no other
 * copy. Lookups go through G2UTable.GetRow, which returns null for an unknown key.
 */
namespace Google2u
{
    /// <summary>The texts of the scene's labels, by the key each label carries.</summary>
    public class G2UTextFields : G2UTable
    {
        /// <summary>
        /// Static readonly, so every caller shares this one table.
        /// </summary>
        public static readonly G2UTextFields Instance = new G2UTextFields();

        /// <summary>
        /// Names and texts alternate, so the arguments must come in pairs: an odd count makes
        /// G2UTable read past the end. Rows keeps this order; a repeated name would leave GetRow
        /// with its last text while Rows held both.
        /// </summary>
        private G2UTextFields() : base(
            "ID_PLAY", "PLAY",
            "ID_CONTINUE", "CONTINUE",
            "ID_SCIENCE", "SCIENCE",
            "ID_CREDITS", "CREDITS",
            "ID_LOGIN", "LOG IN",
            "ID_LOGOUT", "LOG OUT",
            "ID_QUIT", "QUIT",
            "ID_BACK", "BACK",
            "ID_CLOSE", "CLOSE",
            "ID_VISIT_ONLINE", "VISIT US ONLINE",
            "ID_CLEAR_PROGRESS", "CLEAR PROGRESS",
            "ID_BRING_HOME_WATER", "TRY BRING HOME WATER",
            "ID_COMPETE", "COMPETE",
            "ID_LEVELS", "LEVELS",
            "ID_NEXT", "NEXT",
            "ID_PREVIOUS", "PREVIOUS",
            "ID_PLAY_AGAIN", "PLAY AGAIN",
            "ID_HOME", "HOME",
            "ID_LEARN_MORE", "LEARN MORE",
            "ID_HELP", "HELP",
            "ID_SCORE", "SCORE",
            "ID_TIME", "TIME",
            "ID_FIDELITY", "FIDELITY",
            "ID_NEW_HIGHSCORE", "NEW HIGHSCORE!",
            "ID_LOGIN_HIGHSCORE", "Log in to join the leaderboard",
            "ID_LOGIN_PROMPT", "Log in to keep your progress and join the leaderboards",
            "ID_DISMISS", "NOT NOW",
            "ID_USERNAME", "Username",
            "ID_PASSWORD", "Password",
            "ID_OR", "or",
            "ID_FACEBOOK", "LOG IN WITH FACEBOOK",
            "ID_OK", "OK",
            "ID_SEND", "SEND",
            "ID_END_SCREEN", "You have moved every atom. Thank you for playing!",
            "ID_TUTORIAL_DONE", "Well done! You are ready for the real levels.",
            "ID_SCIENCE_1", "Atoms can be held and moved by tightly focused laser beams: optical tweezers.",
            "ID_SCIENCE_2", "Moving an atom too fast shakes it out of its lowest energy state.",
            "ID_SCIENCE_3", "Your paths teach us how to move atoms fast and gently for quantum computers.",
            "ID_NO_CONNECTION_TITLE", "NO CONNECTION",
            "ID_NO_CONNECTION", "The news could not be loaded. Check your connection.")
        {
        }
    }
}
