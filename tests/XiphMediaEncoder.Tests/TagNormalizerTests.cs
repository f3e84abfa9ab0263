/*
 * Checks that TagNormalizer flags characters not allowed in tag names, such as "=" and "é".
 */
using Xunit;

namespace XiphMediaEncoder.Tests
{
    public class TagNormalizerTests
    {
        [Fact]
        public void ContainsInvalidChar_ListsEveryInvalidCharacter()
        {
            string[] chars;

            Assert.True(TagNormalizer.ContainsInvalidChar("A=B=\u00e9", out chars));
            // Unlike the path checks, repeats are kept in input order.
            Assert.Equal(new[] { "=", "=", "\u00e9" }, chars);
            Assert.False(TagNormalizer.ContainsInvalidChar("ARTIST", out chars));
        }
    }
}
