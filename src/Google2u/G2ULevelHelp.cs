/*
 * Holds four help texts, each under a name, in one shared table reached through Instance; GetRow
 * on a name not listed returns null.
 */
namespace Google2u
{
    public class G2ULevelHelp : G2UTable
    {
        public static readonly G2ULevelHelp Instance = new G2ULevelHelp();

        private G2ULevelHelp() : base(
            "CorrectDelivery", "Release the atom inside the target area.",
            "WrongDelivery", "An atom released outside the target area is lost.",
            "DraggerExplained", "Drag sideways to move the tweezer, up and down to change its depth.",
            "BringHomeWater", "Fetch the atom from the well and bring it home.")
        {
        }
    }
}
