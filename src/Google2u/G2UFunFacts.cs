/*
 * Holds three fun-fact texts, keyed FACT_1 to FACT_3, in one shared table reached through
 * Instance; the private constructor allows no other copy.
 */
namespace Google2u
{
    public class G2UFunFacts : G2UTable
    {
        public static readonly G2UFunFacts Instance = new G2UFunFacts();

        private G2UFunFacts() : base(
            "FACT_1", "An atom is about a tenth of a billionth of a metre across.",
            "FACT_2", "Laser light can cool atoms to a millionth of a degree above absolute zero.",
            "FACT_3", "A quantum particle can tunnel through a barrier it could never climb.")
        {
        }
    }
}
