/*
 * Flags each tag character whose code is below 30, above 0x7D or exactly 0x3D, keeping duplicates
 * in order.
 */
using System.Linq;

namespace XiphMediaEncoder
{
    public static class TagNormalizer
    {
        public static bool ContainsInvalidChar(string tag, out string[] invalidChars)
        {
            invalidChars = tag.Where(c => c < 30 || c > 0x7d || c == 0x3d).Select(c => c.ToString()).ToArray();

            return invalidChars.Length != 0;
        }
    }
}
