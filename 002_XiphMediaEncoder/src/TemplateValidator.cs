using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;



namespace XiphMediaEncoder
{
    /// <summary>
    /// Each validator returns the first problem it finds as a readable message, or null when the
    /// input passes every check.
    /// </summary>
    public static class TemplateValidator
    {
        /// <summary>
        /// Validates a filename template.
        /// </summary>
        /// <param name="template">The template that should be validated.</param>
        /// <returns>A string indicating the problem, or null if no error occured.</returns>
        public static string ValidateFilenameTemplate(string template)
        {
            // A null template throws on Length rather than returning a message.
            if (template.Length == 0) // Consider empty template as valid.
                return null;

            // The "||" test also rejects two tags written back to back, as in "|a||b|".
            if (template.Count(t => t == '|') < 2 || template.Count(t => t == '|') % 2 != 0 // Has at least two tag delimiters and they come in pairs.
                || template.Contains("||")) // Has an empty tag.
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);

            // Check if characters between the tag delimiters are legal tag name characters.
            Regex charExp = new Regex("\\|[\\s\\S]*?\\|", RegexOptions.Compiled);

            // The lazy match pairs delimiters from left to right, so "|a|b|c|" yields the tags
            // "|a|" and "|c|", and "b" stays as literal text.
            MatchCollection matches = charExp.Matches(template);

            foreach (Match match in matches)
            {
                // This removes every copy of the tag text at once, so a repeated tag leaves
                // nothing behind for its later matches.
                templateBuilder.Replace(match.Value, null);

                foreach (char c in match.Value)
                {
                    // Each match still includes its own '|' delimiters, which pass because '|' is
                    // code 124. Accepted codes run from 30 to 125, with '=' excluded.
                    if (c < 30 || c > 125 || c == '=')
                        return String.Format("A tag name contains the character '{0}' which is invalid.", c);
                }
            }

            // Any '|' left after the tags are removed is dropped here, because '|' is itself an
            // invalid file name character and would fail the check below.
            templateBuilder.Replace("|", null);

            template = templateBuilder.ToString();

            // Check for illegal filename characters.

            char[] invalidchars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidchars)
            {
                if (template.Contains(c.ToString()))
                    return String.Format("The filename contains the character '{0}' which is invalid.", c);
            }

            return null;
        }

        /// <summary>
        /// Validates a name of a file.
        /// </summary>
        /// <param name="filename">The string that should be validated.</param>
        /// <returns>A string indicating the problem, or null if no error occured.</returns>
        public static string ValidateFilename(string filename)
        {
            // Whitespace-only names are rejected. Trim is used only for this test, so leading and
            // trailing spaces still reach the checks below.
            if (filename.Trim().Length == 0)
                return "The filename cannot be empty.";

            // Check for illegal filename characters.
            char[] invalidchars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidchars)
            {
                if (filename.Contains(c.ToString()))
                    return String.Format("The filename contains the character '{0}' which is invalid.", c);
            }

            // The extension test ignores case, so ".PS1" passes.
            if (!filename.EndsWith(".ps1", StringComparison.OrdinalIgnoreCase))
                return "The filename must contain the PowerShell extension (.ps1).";

            return null;
        }

        /// <summary>
        /// Validates a path template.
        /// </summary>
        /// <param name="template">The template that should be validated.</param>
        /// <returns>A string indicating the problem, or null if no error occured.</returns>
        public static string ValidatePathTemplate(string template)
        {
            if (template.Length == 0) // Consider empty template as valid.
                return null;

            if (template.Count(t => t == '|') < 2 || template.Count(t => t == '|') % 2 != 0 // Has at least two tag delimiters and they come in pairs.
                || template.Contains("||")) // Has an empty tag.
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);

            // Check if characters between the tag delimiters are legal tag name characters.
            Regex charExp = new Regex("\\|[\\s\\S]*?\\|", RegexOptions.Compiled);

            MatchCollection matches = charExp.Matches(template);

            foreach (Match match in matches)
            {
                templateBuilder.Replace(match.Value, null);

                foreach (char c in match.Value)
                {
                    if (c < 30 || c > 125 || c == '=')
                        return String.Format("A tag name contains the character '{0}' which is invalid.", c);
                }
            }

            templateBuilder.Replace("|", null);
            // Backslashes act as folder separators here. They are stripped because '\' is an
            // invalid file name character.
            templateBuilder.Replace("\\", null);

            template = templateBuilder.ToString();

            // Check for illegal filename characters.

            char[] invalidchars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidchars)
            {
                if (template.Contains(c.ToString()))
                    return String.Format("The path contains the character '{0}' which is invalid.", c);
            }

            return null;
        }

        /// <summary>
        /// Validates a rename template.
        /// </summary>
        /// <param name="template">The template that should be validated.</param>
        /// <returns>A string indicating the problem, or null if no error occured.</returns>
        public static string ValidateRenameTemplate(string template)
        {
            if (template.Length == 0) // Consider empty template as valid.
                return null;

            int counterTemplateChar = 0;
            int counterAttribClose = 0;
            int counterAttribOpen = 0;

            foreach (char c in template)
            {
                switch (c)
                {
                    case '=':
                        break;
                    case '|':
                        counterTemplateChar++;
                        break;
                    case '>':
                        counterAttribClose++;
                        break;
                    case '<':
                        counterAttribOpen++;
                        break;
                }
            }

            // Every '<' must be matched by a '>'. Both are stripped before the file name check,
            // since each is an invalid file name character.
            if (counterTemplateChar < 2 || counterTemplateChar % 2 != 0 || counterAttribOpen != counterAttribClose || template.Contains("||")) // Has at least two tags and tags come in pairs.
              return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);

            // Check if characters between the tag delimiters are legal tag name characters.
            Regex charExp = new Regex("\\|[\\s\\S]*?\\|", RegexOptions.Compiled);

            MatchCollection matches = charExp.Matches(template);

            foreach (Match match in matches)
            {
                templateBuilder.Replace(match.Value, null);

                foreach (char c in match.Value)
                {
                    if (c < 30 || c > 125 || c == '=')
                        return String.Format("A tag name contains the character '{0}' which is invalid.", c);
                }
            }

            templateBuilder.Replace("|", null);
            templateBuilder.Replace("<", null);
            templateBuilder.Replace(">", null);

            template = templateBuilder.ToString();

            // Check for illegal filename characters.

            char[] invalidchars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidchars)
            {
                if (template.Contains(c.ToString()))
                    return String.Format("The filename contains the character '{0}' which is invalid.", c);
            }

            return null;
        }

        /// <summary>
        /// Validates a folder template.
        /// </summary>
        /// <param name="template">The template that should be validated.</param>
        /// <returns>A string indicating the problem, or null if no error occured.</returns>
        public static string ValidateOrganizeTemplate(string template)
        {
            if (template.Length == 0) // Consider empty template as valid.
                return null;

            int counterTemplateChar = 0;
            int counterAttribClose = 0;
            int counterAttribOpen = 0;

            foreach (char c in template)
            {
                switch (c)
                {
                    case '=':
                        break;
                    case '|':
                        counterTemplateChar++;
                        break;
                    case '>':
                        counterAttribClose++;
                        break;
                    case '<':
                        counterAttribOpen++;
                        break;
                }
            }

            // Unlike the other templates, this one needs no tags, so plain text is accepted here.
            if (counterTemplateChar % 2 != 0 || counterAttribOpen != counterAttribClose || template.Contains("||")) // Tags come in pairs.
                return "There is a syntax error in template.";


            StringBuilder templateBuilder = new StringBuilder(template);

            // Check if characters between the tag delimiters are legal tag name characters.
            Regex charExp = new Regex("\\|[\\s\\S]*?\\|", RegexOptions.Compiled);

            MatchCollection matches = charExp.Matches(template);

            foreach (Match match in matches)
            {
                templateBuilder.Replace(match.Value, null);

                foreach (char c in match.Value)
                {
                    if (c < 30 || c > 125 || c == '=')
                        return String.Format("A tag name contains the character '{0}' which is invalid.", c);
                }
            }

            // Check if the directory is valid.

            if (!IsValidPath(template))
                return "The path is invalid.";

            // This removes only a colon at index 1, the drive colon in "C:\", because ':' is
            // invalid in file names. Any other colon is kept and rejected below.
            templateBuilder.Replace(":", null, 1, 1);
            templateBuilder.Replace("|", null);
            templateBuilder.Replace("\\", null);
            templateBuilder.Replace("<", null);
            templateBuilder.Replace(">", null);

            template = templateBuilder.ToString();

            // Check for illegal filename characters.

            char[] invalidchars = Path.GetInvalidFileNameChars();

            foreach (char c in invalidchars)
            {
                if (template.Contains(c.ToString()))
                    return String.Format("The path contains the character '{0}' which is invalid.", c);
            }

            return null;
        }

        /// <summary>
        /// Accepts "C:", anything starting with a drive letter and ":\", or a "\\" prefix followed
        /// by at least one more character. It receives the raw template, so a template that starts
        /// with a tag fails.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            if (path.Length < 2) return false; // no room for drive letter and slashes.
            if (!path.StartsWith(@"\\")) // normal directory.
            {
                if (path.Length == 2)
                    return path[1] == ':' && Char.IsLetter(path[0]); // 'C:'
                if (path.Length > 2)
                    return path[1] == ':' && path[2] == '\\' && Char.IsLetter(path[0]); // 'C:\'
            }
            else
                return path.Length >= 3; // '\\'

            return false;
        }
    }
}
