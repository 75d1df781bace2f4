/*
 * Holds the tutorial's one text, under TUTORIAL_DRAG, in a shared table reached through Instance.
 */
namespace Google2u
{
    public class G2UTutorial : G2UTable
    {
        public static readonly G2UTutorial Instance = new G2UTutorial();

        private G2UTutorial() : base(
            "TUTORIAL_DRAG", "Press the atom and drag it to the glowing area.")
        {
        }
    }
}
