/*
 * Holds the credits' names and their functions in one shared table of name and English text pairs,
 * reached through Instance.
 */
namespace Google2u
{
    /// <summary>The credits' names and functions.</summary>
    public class G2UCredits : G2UTable
    {
        public static readonly G2UCredits Instance = new G2UCredits();

        /// <summary>
        /// Each name row comes right before its function row.
        /// </summary>
        private G2UCredits() : base(
            "CREDIT_GAME_TEAM", "The Game Team",
            "CREDIT_GAME_TEAM_FUNCTION", "Game design and programming",
            "CREDIT_SCIENCE_TEAM", "The Science Team",
            "CREDIT_SCIENCE_TEAM_FUNCTION", "Quantum physics",
            "CREDIT_PLAYERS", "Our Players",
            "CREDIT_PLAYERS_FUNCTION", "Every path they played")
        {
        }
    }
}
