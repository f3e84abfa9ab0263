/*
 * Checks user templates for file names, paths, renaming and organizing. Each check returns an
 * error message for the first problem found, or null when the template is acceptable, which
 * includes an empty template. Each validator counts '|' delimiters (rename and organize also count
 * '<' and '>'), checks every |...| tag name with TagNormalizer, then strips tags and delimiters
 * and passes the leftover literal text to PathNormalizer in filename or path mode. The four
 * methods differ in these structure checks, the organize root check and the final mode.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace XiphMediaEncoder
{
    public static class TemplateValidator
    {
        public static string ValidateFilenameTemplate(string template)
        {
            if (template.Length == 0)
                return null;

            // At least one tag must be present and the bars must pair up, so "|ARTIST|" passes
            // while "|ARTIST" or a template without any tag fails.
            int countTemplateChar = template.Count(t => t == '|');
            if (countTemplateChar < 2 || countTemplateChar % 2 != 0)
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);
            MatchCollection matches = Regex.Matches(template, @"\|.*?\|");

            foreach (Match m in matches)
            {
                // Replace removes every occurrence of the matched tag, so a tag used twice goes in
                // one pass; the name check runs on the match including its bars, whose code 0x7C
                // lies inside the accepted range.
                templateBuilder.Replace(m.Value, null);

                //Test the tag name
                string[] chars;
                if (TagNormalizer.ContainsInvalidChar(m.Value, out chars))
                    return string.Format("A tag name contains the following invalid characters: {0}", string.Join(", ", chars));
            }

            // Bars are removed so the delimiters are not judged as literal filename text.
            templateBuilder.Replace(@"|", null);
            string[] invalidChars;
            if (PathNormalizer.ContainsInvalidCharInFilename(templateBuilder.ToString(), out invalidChars))
                return string.Format("The filename contains the following invalid characters: {0}", string.Join(", ", invalidChars));

            return null;
        }

        public static string ValidatePathTemplate(string template)
        {
            if (template.Length == 0)
                return null;

            int countTemplateChar = template.Count(t => t == '|');
            if (countTemplateChar < 2 || countTemplateChar % 2 != 0)
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);
            MatchCollection matches = Regex.Matches(template, @"\|.*?\|");

            foreach (Match m in matches)
            {
                templateBuilder.Replace(m.Value, null);

                //Test the tag name
                string[] chars;
                if (TagNormalizer.ContainsInvalidChar(m.Value, out chars))
                    return string.Format("A tag name contains the following invalid characters: {0}", string.Join(", ", chars));
            }

            templateBuilder.Replace(@"|", null);
            string[] invalidChars;
            // Unlike the filename check, backslashes and a drive colon at index 1 in the leftover
            // text are accepted here.
            if (PathNormalizer.ContainsInvalidCharInPath(templateBuilder.ToString(), out invalidChars))
                return string.Format("The filename contains the following invalid characters: {0}", string.Join(", ", invalidChars));

            return null;
        }

        public static string ValidateRenameTemplate(string template)
        {
            if (template.Length == 0)
                return null;

            int countTemplateChar = 0;
            int countAttribChar = 0;

            // The loop tracks '<' minus '>' as a nesting depth; a '>' before its '<' fails at
            // once, so "<a<b>>" passes with depths 1, 2, 1, 0 while "a>b<" fails on the '>'.
            foreach (char c in template)
            {
                switch (c)
                {
                    case '|':
                        countTemplateChar++;
                        break;
                    case '<':
                        countAttribChar++;
                        break;
                    case '>':
                        countAttribChar--;
                        if (countAttribChar < 0)
                            return "There is a syntax error in template.";
                        break;
                }
            }

            // Bars must be paired and at least two, and every '<' must have been closed.
            if (countTemplateChar < 2 || countTemplateChar % 2 != 0 || countAttribChar != 0)
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);
            MatchCollection matches = Regex.Matches(template, @"\|.*?\|");

            foreach (Match m in matches)
            {
                templateBuilder.Replace(m.Value, null);

                //Test the tag name
                string[] chars;
                if (TagNormalizer.ContainsInvalidChar(m.Value, out chars))
                    return string.Format("A tag name contains the following invalid characters: {0}", string.Join(", ", chars));
            }

            templateBuilder.Replace(@"|", null);
            // The section markers are removed as well, so only literal text reaches the filename
            // check.
            templateBuilder.Replace(@"<", null);
            templateBuilder.Replace(@">", null);
            string[] invalidChars;
            if (PathNormalizer.ContainsInvalidCharInFilename(templateBuilder.ToString(), out invalidChars))
                return string.Format("The filename contains the following invalid characters: {0}", string.Join(", ", invalidChars));

            return null;
        }

        public static string ValidateOrganizeTemplate(string template)
        {
            if (template.Length == 0)
                return null;

            int countTemplateChar = 0;
            int countAttribChar = 0;

            foreach (char c in template)
            {
                switch (c)
                {
                    case '|':
                        countTemplateChar++;
                        break;
                    case '<':
                        countAttribChar++;
                        break;
                    case '>':
                        countAttribChar--;
                        if (countAttribChar < 0)
                            return "There is a syntax error in template.";
                        break;
                }
            }

            // Unlike the rename check, zero bars is accepted here, so a template with no tags
            // passes this step.
            if (countTemplateChar % 2 != 0 || countAttribChar != 0)
                return "There is a syntax error in template.";

            StringBuilder templateBuilder = new StringBuilder(template);
            MatchCollection matches = Regex.Matches(template, @"\|.*?\|");

            foreach (Match m in matches)
            {
                templateBuilder.Replace(m.Value, null);

                //Test the tag name
                string[] chars;
                if (TagNormalizer.ContainsInvalidChar(m.Value, out chars))
                    return string.Format("A tag name contains the following invalid characters: {0}", string.Join(", ", chars));
            }

            // The raw template, tags included, must begin with a drive or UNC root, so
            // "C:\|ARTIST|" passes while "|ARTIST|" fails because index 1 is not a colon.
            if (!PathNormalizer.IsValidRootPath(template))
                return "The path is invalid.";

            templateBuilder.Replace(@"|", null);
            templateBuilder.Replace(@"<", null);
            templateBuilder.Replace(@">", null);
            string[] invalidChars;
            // The path-mode check lets the root's colon and the backslash separators through; a
            // colon anywhere else is still reported.
            if (PathNormalizer.ContainsInvalidCharInPath(templateBuilder.ToString(), out invalidChars))
                return string.Format("The filename contains the following invalid characters: {0}", string.Join(", ", invalidChars));

            return null;
        }
    }
}
