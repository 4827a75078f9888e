/*
 * Represents one list item that is a plain object. Its fields are the object's public instance
 * properties with public getters and setters, each wrapped in a ListElementProperty and converted
 * by the element field converter. Fields is rebuilt by reflection on every read. Export packs the
 * field exports with the element's index. Import runs the field importer over those fields and
 * returns the same object instance together with the frames the import consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class PocoElement : IListElement
    {
        private readonly object value;
        private readonly IFieldConverter<ListElementProperty> listElementFieldConverter;
        private readonly IFieldImporter fieldImporter;

        public PocoElement(
            int index, 
            object value, 
            IFieldConverter<ListElementProperty> listElementFieldConverter, 
            IFieldImporter fieldImporter)
        {
            // Checked before any field is assigned, so a negative index never produces an object.
            AssertValidIndex(index);

            Index = index;
            this.value = value;
            this.listElementFieldConverter = listElementFieldConverter;
            this.fieldImporter = fieldImporter;
        }

        private static void AssertValidIndex(int index)
        {
            if (index >= 0)
            {
                return;
            }

            throw new ArgumentOutOfRangeException(
                nameof(index), 
                index, 
                "List element index must be a non-negative integer.");
        }

        public int Index { get; }

        /// <summary>
        /// An element with no qualifying properties, or with a null value, counts as blank.
        /// </summary>
        public bool IsBlank 
            => Fields.All(f => f.IsBlank);

        public IReadOnlyCollection<IField> Fields
            => GetPublicInstanceProperties()
            .Select(p => listElementFieldConverter.Convert(new ListElementProperty(p, value)))
        .ReadOnly();

        private IEnumerable<PropertyInfo> GetPublicInstanceProperties()
        {
            // A null list item has no fields, so it exports nothing and imports nothing.
            if (value == null)
            {
                return Enumerable.Empty<PropertyInfo>();
            }

            return value
                .GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(HasPublicGetterAndSetter);
        }

        /// <summary>
        /// Properties without a public setter are excluded.
        /// </summary>
        private static bool HasPublicGetterAndSetter(PropertyInfo p)
        {
            var hasPublicSetter = p.SetMethod?.IsPublic ?? false;
            return p.GetMethod.IsPublic && hasPublicSetter;
        }

        public IExportedListElement Export(string listPropertyName) 
            => new ExportedPocoElement(Index, Fields.Export(listPropertyName));

        public ImportedListElement Import(
            IExportedListElementDescription description, 
            IReadOnlyCollection<UniqueFrame> deliveredFrames)
        {
            // Both arguments are fresh conversions over the same object, so any value the importer
            // writes reaches value through reflection.
            var result = fieldImporter.ImportFields(Fields, Fields, description.FieldDescriptions, deliveredFrames);

            // Used frames are the delivered frames minus those the importer left over; for
            // example, delivered {a, b, c} with remaining {c} reports {a, b}.
            return new ImportedListElement(
                value, 
                deliveredFrames
                    .Except(result.RemainingFrames)
                .ReadOnly());
        }
    }
}
