using System;
using System.Collections.Generic;

namespace XiphMediaEncoder.Example
{
    /// <summary>
    /// Reads the tags of a file name with one template and names the file with another.
    /// Usage: filename-template filename rename-template.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string message = TemplateValidator.ValidateFilenameTemplate(args[0])
                ?? TemplateValidator.ValidateRenameTemplate(args[2]);
            if (message != null)
            {
                Console.WriteLine(message);
                return 1;
            }

            SortedList<string, List<string>> tags = TagProcessor.TagFromFilename(null, args[0], args[1]);
            Console.WriteLine(TagProcessor.FileNameFromTags(args[2], tags));
            return 0;
        }
    }
}
