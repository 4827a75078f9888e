/*
 * Counts runs of word characters (letters, digits, underscore). For example, "Hello, world-2"
 * gives 3, and null gives 0.
 */
using System.Text.RegularExpressions;

namespace AldaLio.Connectors.Core.Fields
{
    public static class WordCounter
    {
        private static readonly Regex WordCountRegex = new Regex(@"[\w]+", RegexOptions.Compiled);

        public static int CountWords(string input)
        {
            return WordCountRegex.Matches(input ?? string.Empty).Count;
        }
    }
}
