/*
 * Flat counterpart of a basket tree node, with every property settable. It has no children or
 * parent link and adds field names, a word count and a URL.
 */
using AldaLio.Connectors.Core.Ids;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.BasketTree
{
    public class BasketTreeItemPoco
    {
        public Id Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string Version { get; set; }

        public string Language { get; set; }

        public List<string> Fields { get; set; }

        public TreeItemValidationResult ValidationResult { get; set; }

        public int WordCount { get; set; }

        public string Url { get; set; }
    }
}
