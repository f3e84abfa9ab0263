/*
 * Checks the messages TemplateValidator returns for filename, path, rename and organize templates.
 * A null result means the template is valid; otherwise the result is a user-facing sentence naming
 * the first problem found, whether bad bar syntax, a bad tag-name character, a bad filename
 * character, unmatched sections or a missing root.
 */
using Xunit;

namespace XiphMediaEncoder.Tests
{
    public class TemplateValidatorTests
    {
        private const string SyntaxError = "There is a syntax error in template.";

        [Fact]
        public void ValidateFilenameTemplate_ReportsSyntaxTagAndCharacterErrors()
        {
            Assert.Null(TemplateValidator.ValidateFilenameTemplate("|ARTIST| - |TITLE|"));
            // An empty template counts as valid.
            Assert.Null(TemplateValidator.ValidateFilenameTemplate(""));
            // A bar that is never closed makes the tag pairing fail.
            Assert.Equal(SyntaxError, TemplateValidator.ValidateFilenameTemplate("|ARTIST - |TITLE|"));
            // Text between bars is checked as a tag name, and text outside them as filename text.
            Assert.Equal("A tag name contains the following invalid characters: =", TemplateValidator.ValidateFilenameTemplate("|ART=IST|"));
            Assert.Equal("The filename contains the following invalid characters: /", TemplateValidator.ValidateFilenameTemplate("|ARTIST|/"));
        }

        [Fact]
        public void ValidatePathTemplate_AllowsSeparatorsOnly()
        {
            Assert.Null(TemplateValidator.ValidatePathTemplate(@"|ARTIST|\|ALBUM|"));
            Assert.Null(TemplateValidator.ValidatePathTemplate("|ARTIST|"));
            // Backslashes pass as separators in path templates, but "/" still draws the filename
            // message.
            Assert.Equal("The filename contains the following invalid characters: /", TemplateValidator.ValidatePathTemplate(@"|ARTIST|\a/b"));
        }

        [Fact]
        public void ValidateRenameTemplate_RequiresMatchedSections()
        {
            Assert.Null(TemplateValidator.ValidateRenameTemplate("|ARTIST| - <|TRACK| - >|TITLE|"));
            // A ">" before any "<", or a "<" never closed, is a syntax error.
            Assert.Equal(SyntaxError, TemplateValidator.ValidateRenameTemplate("|ARTIST|>x<"));
            Assert.Equal(SyntaxError, TemplateValidator.ValidateRenameTemplate("<|ARTIST|"));
        }

        [Fact]
        public void ValidateOrganizeTemplate_RequiresRoot()
        {
            Assert.Null(TemplateValidator.ValidateOrganizeTemplate(@"C:\Music\|ARTIST|"));
            // The server part of a UNC root may itself be a tag.
            Assert.Null(TemplateValidator.ValidateOrganizeTemplate(@"\\|SERVER|\|ARTIST|"));
            // Without a drive or UNC root the organize template is rejected.
            Assert.Equal("The path is invalid.", TemplateValidator.ValidateOrganizeTemplate(@"Music\|ARTIST|"));
        }
    }
}
