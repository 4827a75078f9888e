/*
 * Holds the result of exporting one item: its Id, name, preview link, exported fields and word
 * count. All are set once in the constructor, and the fields are exposed as a read-only
 * collection.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Basket
{
    public class ExportedItem
    {
        public ExportedItem(Id id, string name, Uri previewLink, IEnumerable<ExportedField> exportedFields, int wordCount)
        {
            Id = id;
            Name = name;
            PreviewLink = previewLink;
            ExportedFields = exportedFields.ReadOnly();
            WordCount = wordCount;
        }

        public Id Id { get; }
        public string Name { get; }
        public Uri PreviewLink { get; }
        public IReadOnlyCollection<ExportedField> ExportedFields { get; }
        public int WordCount { get; }
    }
}
