/*
 * Removes or reports characters that Path.GetInvalidFileNameChars rejects, and checks whether a
 * string starts like a drive or UNC root. Path mode is looser: it keeps backslash separators and a
 * drive colon at index 1. The public methods only choose the mode for two private workers, one
 * rewriting the text and one reporting what it finds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace XiphMediaEncoder
{
    public static class PathNormalizer
    {
        /// <summary>
        /// Normalizes the filename by removing characters that are invalid in filenames.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <returns>Normalized filename.</returns>
        public static string NormalizeFilename(string filename)
        {
            return NormalizePath(filename, false);
        }

        /// <summary>
        /// Normalizes the path by removing characters that are invalid in paths.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>Normalized path.</returns>
        public static string NormalizePath(string path)
        {
            return NormalizePath(path, true);
        }

        /// <summary>
        /// Each character from Path.GetInvalidFileNameChars is deleted wherever it occurs, except
        /// in path mode: there backslashes stay, and colons are deleted only from index 2 on, so
        /// "C:\a:b" becomes "C:\ab".
        /// </summary>
        private static string NormalizePath(string path, bool isPath)
        {
            StringBuilder builder = new StringBuilder(path);

            //Looking for invalid chars and remove those
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                if (c == '\\' && isPath)
                    continue;
                else if (c == ':' && builder.Length >= 2 && isPath)
                    builder.Replace(":", null, 2, builder.Length - 2);
                else
                    builder.Replace(c.ToString(), null);
            }

            return builder.ToString();
        }

        public static bool ContainsInvalidCharInFilename(string filename, out string[] invalidChars)
        {
            return ContainsInvalidChar(filename, false, out invalidChars);
        }

        public static bool ContainsInvalidCharInPath(string path, out string[] invalidChars)
        {
            return ContainsInvalidChar(path, true, out invalidChars);
        }

        /// <summary>
        /// In path mode every backslash and a colon at index 1 are dropped before the check, so
        /// "C:\x?y" reports only "?"; Intersect lists each offending character once.
        /// </summary>
        private static bool ContainsInvalidChar(string path, bool isPath, out string[] invalidChars)
        {
            StringBuilder builder = new StringBuilder(path);

            //We must remove the \ and the : otherwise we always find an invalid character
            if (isPath)
            {
                builder.Replace(@"\", null);
                if (builder.Length > 1)
                    builder.Replace(":", null, 1, 1);
            }

            invalidChars = builder.ToString().Intersect(Path.GetInvalidFileNameChars()).Select(c => c.ToString()).ToArray();

            return invalidChars.Length != 0;
        }

        /// <summary>
        /// Accepts a UNC prefix followed by at least one more character, a bare drive such as "C:",
        /// or a drive followed by a backslash such as "C:\x"; "C:x" and anything shorter than two
        /// characters fail.
        /// </summary>
        public static bool IsValidRootPath(string path)
        {
            if (path == null || path.Length < 2)
                return false;
            if (path.StartsWith(@"\\"))
            {
                return path.Length > 2;
            }
            else if (path.Length == 2)
            {
                return path[1] == ':' && char.IsLetter(path[0]);
            }
            else if (path.Length > 2)
            {
                return path[1] == ':' && path[2] == '\\' && char.IsLetter(path[0]);
            }

            return false;
        }
    }
}
