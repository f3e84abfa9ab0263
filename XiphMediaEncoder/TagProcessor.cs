using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace XiphMediaEncoder
{
    /// <summary>
    /// Turns tag templates like "|ARTIST| - |TITLE|" into names and paths, and reads tag values
    /// back out of existing names and paths. Tag keys are looked up upper-case.
    /// </summary>
    public static class TagProcessor
    {
        /// <summary>
        /// Checks if the name (of a tag) is correct.
        /// </summary>
        /// <param name="tag">Tag which should be checked.</param>
        /// <returns>True if the tag name is valid.</returns>
        private static bool IsCorrectTag(string tag)
        {
            if (tag.Trim().Length == 0) return false;
            foreach (char c in tag)
                if (c < 30 || c > 0x7d || c == 0x3d)
                    return false;
            return true;
        }

        /// <summary>
        /// Creates a filename using a template and tags.
        /// </summary>
        /// <param name="template">Filename template.</param>
        /// <param name="tags">Tags (tag and values pairs).</param>
        /// <returns>Filename.</returns>
        public static string FileNameFromTags(string template, SortedList<string, List<string>> tags)
        {
            string result = PatternFromTags(template, tags, (s => s)).ToString();
            result = PathNormalizer.NormalizeFilename(result);

            // Returns null when nothing but removed characters or whitespace is left, so callers
            // must handle null rather than an empty name.
            return result == null || result.Trim().Length == 0
                ? null
                : result;
        }

        /// <summary>
        /// Checks if the section is complete.
        /// </summary>
        /// <param name="sub">Section contents.</param>
        /// <param name="tags">Tags.</param>
        /// <param name="rgxTag">Regular expression to match tags.</param>
        /// <returns>True if all tags of the section are available.</returns>
        private static bool IsSectionComplete(string sub, SortedList<string, List<string>> tags, Regex rgxTag)
        {
            var match = rgxTag.Matches(sub);
            List<string> matches = new List<string>();
            // The matches are copied to a list first, because the same variable is reused for the
            // inner matches below.
            matches.AddRange(from Match m in match select m.Value);

            foreach (string item in matches)
            {
                match = rgxTag.Matches(item);
                foreach (Match m in match)
                {
                    //Getting tag
                    string tag = m.Value.Substring(1, m.Value.Length - 2).ToUpperInvariant();
                    /*
                        * If a tag is not available we stop here
                        * because the section cannot be print.
                        */
                    if (!tags.ContainsKey(tag))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a path using a template and tags.
        /// </summary>
        /// <param name="template">Path template.</param>
        /// <param name="tags">Tags (tag and values pairs).</param>
        /// <returns>Path.</returns>
        public static string PathFromTags(string template, SortedList<string, List<string>> tags)
        {
            // Backslashes are stripped from tag values, so a value cannot add folder levels to the
            // path.
            StringBuilder result = PatternFromTags(template, tags, (s => s.Replace(@"\", null)));
            // Collapses doubled separators left by empty segments, repeating until none is left
            // and starting at index 2 so that a leading UNC "\\" stays intact.
            while (result.Length > 2 && result.ToString(2, result.Length - 2).Contains(@"\\"))
                result.Replace(@"\\", @"\", 2, result.Length - 2);

            return PathNormalizer.NormalizePath(result.ToString());
        }

        /// <summary>
        /// Resolves "&lt;...&gt;" optional sections first, then replaces each "|TAG|" with the
        /// first value of that tag. Only tags[tag][0] is used, so extra values are ignored.
        /// </summary>
        private static StringBuilder PatternFromTags(string template, SortedList<string, List<string>> tags, Func<string, string> tagValueNormalizer)
        {
            StringBuilder builder = new StringBuilder(template);
            Regex rgxTag = new Regex(@"\|.*?\|");

            /*
                * Searching for complete sections between "<" and ">"
                * We need to do this first to allow optional inner sections
                */
            while (true)
            {
                string str = builder.ToString();
                // Taking the last '<' always yields an innermost section, because nothing after it
                // can open another. Nested sections therefore resolve inside out, and an outer
                // section sees its inner content already kept or dropped.
                int index = str.LastIndexOf('<');
                if (index == -1)
                    break;

                // Assumes every '<' has a matching '>' after it. An unmatched '<' gives end = -1
                // and a negative length, which makes Substring throw, so templates should pass
                // ValidateRenameTemplate first.
                int end = str.IndexOf('>', index);
                int length = end - index + 1;

                string sub = str.Substring(index, length);

                //Check if the section is complete and can be inserted
                if (IsSectionComplete(sub, tags, rgxTag))
                {
                    /*
                        * Removing the attribs but keep the content.
                        * We save time by removing the closing attrib (end) first
                        * and the open attrib (index) afterwards because in this case we don't need
                        * to calculate the position the open attrib again.
                        */
                    builder.Remove(end, 1);
                    builder.Remove(index, 1);
                }
                else
                {
                    //Throw away the whole section if it;s not completable
                    builder.Remove(index, length);
                }
            }

            var match = rgxTag.Matches(builder.ToString());
            List<string> matches = new List<string>();
            matches.AddRange(from Match m in match select m.Value);

            foreach (string item in matches)
            {
                StringBuilder replaceBuilder = new StringBuilder(item);
                match = rgxTag.Matches(item);
                bool tagMissing = false;

                foreach (Match m in match)
                {
                    //Getting tag
                    string tag = m.Value.Substring(1, m.Value.Length - 2).ToUpperInvariant();
                    if (tags.ContainsKey(tag))
                    {
                        // Replace covers every occurrence of this tag text, so a tag repeated in
                        // the template is filled at every place.
                        replaceBuilder.Replace(m.Value, tagValueNormalizer(tags[tag][0]));
                    }
                    else
                    {
                        //The tag is not available, the item gets removed
                        tagMissing = true;
                    }
                }

                // A tag missing outside a section is replaced with nothing instead of being left
                // as literal "|TAG|" text.
                builder.Replace(item, tagMissing ? null : replaceBuilder.ToString());
            }

            return builder;
        }

        /// <summary>
        /// Returns a List with Tags (keys) and Values (values) generated from the File Pattern.
        /// </summary>
        /// <param name="tags">SortedList in which the tags should be added.</param>
        /// <param name="template">Filename template.</param>
        /// <param name="filename">Filename to process.</param>
        /// <returns>List with Tags and Values generated from the File Pattern.</returns>
        public static SortedList<string, List<string>> TagFromFilename(SortedList<string, List<string>> tags, string template, string filename)
        {
            if (tags == null)
                tags = new SortedList<string, List<string>>();

            //If the template is null or empty, quit with the tags already found.
            if (String.IsNullOrEmpty(template))
                return tags;

            Regex rgxTag = new Regex(@"(\|.*?\|)");
            // The capturing group makes Split keep the "|TAG|" tokens between the literal parts.
            // Example: "|A| - |B|" gives "", "|A|", " - ", "|B|", "".
            string[] tokens = rgxTag.Split(template);

            // The extension is dropped, so the template must not describe it.
            filename = Path.GetFileNameWithoutExtension(filename);

            TagFromPattern(rgxTag, tokens, filename, tags);

            return tags;
        }

        /// <summary>
        /// Returns a List with Tags (keys) and Values (values) generated from the File Pattern and File Path.
        /// </summary>
        /// <param name="tags">SortedList in which the tags should be added.</param>
        /// <param name="template">Filename/Folder template.</param>
        /// <param name="path">File/Folder path to process.</param>
        /// <returns>List with Tags and Values generated from the File Pattern and File Path.</returns>
        public static SortedList<string, List<string>> TagFromPath(SortedList<string, List<string>> tags, string template, string path)
        {
            if (tags == null)
                tags = new SortedList<string, List<string>>();

            //If the template is null or empty, quit with the tags already found.
            if (String.IsNullOrEmpty(template))
                return tags;

            Regex rgxTag = new Regex(@"(\|.*?\|)");
            char[] separator = new char[] { '\\' };
            string[] splittedTemplate = template.Split(separator);
            // Drops the root before splitting: the "\\server\" prefix of a UNC path, or a
            // three-character "C:\" drive root. Paths shorter than 3 characters make Remove throw.
            string[] splittedPath = path.StartsWith("\\\\")
                ? path.Remove(0, path.IndexOf(separator[0], 3) + 1).Split(separator)
                : path.Remove(0, 3).Split(separator);

            //Walk through the path in reverse.
            Array.Reverse(splittedTemplate);
            Array.Reverse(splittedPath);

            for (int i = 0; i < splittedTemplate.Length; i++)
            {
                if (i >= splittedPath.Length)
                    break;
                // Each template segment is split the same way as in TagFromFilename. Extra path
                // segments beyond the template are ignored.
                string[] tokens = rgxTag.Split(splittedTemplate[i]);
                string pathItem = splittedPath[i];

                TagFromPattern(rgxTag, tokens, pathItem, tags);
            }

            return tags;
        }

        /// <summary>
        /// Consumes pathItem from the left while walking the tokens. A tag takes everything up to
        /// the next literal token, or the rest of the text when that token is empty.
        /// </summary>
        private static void TagFromPattern(Regex rgxTag, string[] tokens, string pathItem, SortedList<string, List<string>> tags)
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                if (rgxTag.IsMatch(tokens[i]))
                {
                    // Safe here because Split with a capture group always puts a literal token
                    // after each tag token, even an empty one.
                    string nextToken = tokens[i + 1];
                    int vPos;

                    //This means it;s the last element of all splitted elements
                    if (nextToken.Length == 0)
                    {
                        vPos = pathItem.Length;
                    }
                    else
                    {
                        // Only the first occurrence of the next literal is used. Example: template
                        // "|A|-|B|" on "x-y-z" gives A="x" and B="y-z".
                        vPos = pathItem.IndexOf(nextToken);
                        // If the literal is not found the text does not fit the template, so
                        // parsing of this segment stops and the tags found so far are kept.
                        if (vPos == -1)
                            break;
                    }

                    string value = pathItem.Substring(0, vPos);

                    //Getting the tag
                    string tag = tokens[i].Substring(1, tokens[i].Length - 2).ToUpperInvariant();

                    //We don;t use the file mask as variable
                    if (tag != "FAKE" && IsCorrectTag(tag) && value.Length != 0)
                    {
                        if (!tags.ContainsKey(tag))
                        {
                            tags.Add(tag, new List<string>(new string[] { value }));
                        }
                        else
                        {
                            // A repeated tag gathers every value in order, so the list can grow
                            // past one entry.
                            tags[tag].Add(value);
                        }
                    }

                    //Cut off the tag
                    pathItem = pathItem.Remove(0, value.Length);
                }
                else
                {
                    //If the given path is shorter than the template it;s meaningless to continue.
                    if (tokens[i].Length > pathItem.Length)
                        break;

                    pathItem = pathItem.Remove(0, tokens[i].Length);
                }
            }
        }
    }
}
