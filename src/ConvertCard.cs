/*
 * Maps a suit letter "c", "d", "h" or "s" to 0 to 3; any other string returns -1.
 */
namespace Holdem
{
    class ConvertCard
    {
        public static int ConvertKind(string kind)
        {
            if (kind == "c") { return 0; }
            if (kind == "d") { return 1; }
            if (kind == "h") { return 2; }
            if (kind == "s") { return 3; }

            return -1;
        }
    }
}
