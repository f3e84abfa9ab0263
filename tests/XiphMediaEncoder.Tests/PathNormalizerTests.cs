/*
 * Checks, through xUnit facts and one theory, how PathNormalizer strips and reports invalid
 * characters in filenames and paths, and which strings it accepts as root paths.
 */
using Xunit;

namespace XiphMediaEncoder.Tests
{
    public class PathNormalizerTests
    {
        [Fact]
        public void Normalize_RemovesInvalidCharacters()
        {
            Assert.Equal("ab", PathNormalizer.NormalizeFilename("a/b"));
            // In a path the backslash survives as a separator and only the forward slash is
            // removed, so "C:\a/b" becomes "C:\ab".
            Assert.Equal(@"C:\ab", PathNormalizer.NormalizePath(@"C:\a/b"));
        }

        [Fact]
        public void ContainsInvalidChar_ListsEachInvalidCharacterOnce()
        {
            string[] chars;

            Assert.True(PathNormalizer.ContainsInvalidCharInFilename("a/b/c", out chars));
            // "a/b/c" holds two slashes, yet the list has a single "/", so each invalid character
            // is reported once.
            Assert.Equal(new[] { "/" }, chars);
            Assert.True(PathNormalizer.ContainsInvalidCharInPath(@"C:\a/b", out chars));
            Assert.Equal(new[] { "/" }, chars);
        }

        [Fact]
        public void ContainsInvalidCharInPath_SeparatorOnly_IsValid()
        {
            string[] chars;

            // A lone backslash counts as valid, and the out list is still set to an empty array
            // rather than null.
            Assert.False(PathNormalizer.ContainsInvalidCharInPath(@"\", out chars));
            Assert.Empty(chars);
        }

        [Theory]
        [InlineData("C:", true)]
        [InlineData(@"C:\Music", true)]
        [InlineData(@"\\server", true)]
        [InlineData(@"\\", false)]
        [InlineData("Music", false)]
        public void IsValidRootPath_AcceptsDriveAndUncRoots(string path, bool expected)
        {
            Assert.Equal(expected, PathNormalizer.IsValidRootPath(path));
        }
    }
}
