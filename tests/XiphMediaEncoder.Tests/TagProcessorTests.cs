/*
 * Exercises TagProcessor in both directions: building a filename or path from tags through a
 * |NAME| template, and reading tags back out of a filename or path with the same kind of template.
 * Tags builds the sorted name-to-values list the builders take, giving each name one value.
 */
using System.Collections.Generic;
using Xunit;

namespace XiphMediaEncoder.Tests
{
    public class TagProcessorTests
    {
        private static SortedList<string, List<string>> Tags(params string[] pairs)
        {
            var tags = new SortedList<string, List<string>>();
            // pairs alternates name and value, so the loop steps by two.
            for (int i = 0; i < pairs.Length; i += 2)
                tags.Add(pairs[i], new List<string> { pairs[i + 1] });
            return tags;
        }

        [Fact]
        public void FileNameFromTags_KeepsCompleteSectionsOnly()
        {
            var tags = Tags("ARTIST", "Adele", "TITLE", "Hel/lo");

            // The <|TRACK| - > section drops out because TRACK is absent, |GENRE| leaves nothing,
            // and the slash in "Hel/lo" is removed.
            Assert.Equal("Adele - Hello", TagProcessor.FileNameFromTags("|ARTIST| - <|TRACK| - >|TITLE||GENRE|", tags));
            // A template whose only tag is missing gives null rather than a bare space.
            Assert.Null(TagProcessor.FileNameFromTags("|GENRE| ", tags));
        }

        [Fact]
        public void PathFromTags_StripsBackslashesAndCollapsesSeparators()
        {
            var tags = Tags("ARTIST", @"AC\DC", "TITLE", "Hel/lo");

            // The backslash inside "AC\DC" is removed so a value cannot add a folder, and the
            // missing ALBUM leaves no empty segment.
            Assert.Equal(@"\\srv\ACDC\Hello", TagProcessor.PathFromTags(@"\\srv\|ARTIST|\|ALBUM|\|TITLE|", tags));
            Assert.Equal(@"ACDC\Hello", TagProcessor.PathFromTags(@"|ARTIST|\<|ALBUM|>\<|DISC|>\|TITLE|", tags));
        }

        [Fact]
        public void PathFromTags_ShortResult_IsReturned()
        {
            Assert.Equal("1", TagProcessor.PathFromTags("|DISC|", Tags("DISC", "1")));
        }

        [Fact]
        public void TagFromFilename_GathersRepeatedTagsAndIgnoresFake()
        {
            // FAKE lines up with "x" but is not kept, and the two GENRE slots collect both values
            // in order.
            var tags = TagProcessor.TagFromFilename(null, "|ARTIST| - |FAKE| - |GENRE| - |GENRE|", "Adele - x - Pop - Soul.ogg");

            Assert.Equal(new[] { "ARTIST", "GENRE" }, tags.Keys);
            Assert.Equal(new[] { "Adele" }, tags["ARTIST"]);
            // The ".ogg" extension is stripped from the last value here.
            Assert.Equal(new[] { "Pop", "Soul" }, tags["GENRE"]);
        }

        [Theory]
        [InlineData(@"C:\Adele\25\01 - Hello.ogg")]
        [InlineData(@"\\server\Adele\25\01 - Hello.ogg")]
        public void TagFromPath_DropsRootAndReadsSegmentsFromTheEnd(string path)
        {
            // After the root is dropped only three segments remain, matched from the end, so GENRE
            // finds nothing and is absent from the keys.
            var tags = TagProcessor.TagFromPath(null, @"|GENRE|\|ARTIST|\|ALBUM|\|TRACK| - |TITLE|", path);

            Assert.Equal(new[] { "ALBUM", "ARTIST", "TITLE", "TRACK" }, tags.Keys);
            Assert.Equal("25", tags["ALBUM"][0]);
            Assert.Equal("Adele", tags["ARTIST"][0]);
            // Unlike TagFromFilename, the extension stays on the last value.
            Assert.Equal("Hello.ogg", tags["TITLE"][0]);
            Assert.Equal("01", tags["TRACK"][0]);
        }
    }
}
