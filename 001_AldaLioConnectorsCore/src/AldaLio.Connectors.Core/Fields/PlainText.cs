/*
 * Immutable wrapper around a text value, with word count, blank check and HTML encoding helpers.
 */
using System.Web;

namespace AldaLio.Connectors.Core.Fields
{
    public sealed class PlainText
    {
        public string Value { get; }

        public PlainText(string value)
        {
            Value = value;
        }

        public int WordCount => WordCounter.CountWords(Value);
        public bool IsBlank => string.IsNullOrWhiteSpace(Value);
        /// <summary>
        /// A null Value encodes to an empty string rather than null.
        /// </summary>
        public string HtmlEncode() => HttpUtility.HtmlEncode(Value) ?? string.Empty;
        public static PlainText HtmlDecode(string value) => new PlainText(HttpUtility.HtmlDecode(value));
    }
}
