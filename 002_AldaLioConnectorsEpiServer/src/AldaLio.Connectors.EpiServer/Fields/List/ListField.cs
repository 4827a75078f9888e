/*
 * Treats an EPiServer property that holds a list as one field made of list elements. Each read of
 * ListElements turns the current value into elements through the list element factory, passing
 * each item's position as its index. Word count, blankness and export are all derived from those
 * elements. Import pairs exported element descriptions with the source list's elements by index
 * and imports each one in index order. It then writes a new array of the translated values back
 * into the property and returns the delivered frames that no element consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class ListField : IEpiserverField
    {
        private readonly PropertyData field;
        private readonly IListElementFactory listElementFactory;

        /// <summary>
        /// Always true for this field type.
        /// </summary>
        public bool IsExportable { get; } = true;

        public ListField(PropertyData field, IListElementFactory listElementFactory)
        {
            this.field = field;
            this.listElementFactory = listElementFactory;
        }

        public Id Id => new IntId(field.PropertyDefinitionID);

        public string Name => field.Name;

        /// <summary>
        /// Sums the word counts of every field of every element, so an empty or null list gives 0.
        /// </summary>
        public int WordCount => ListElements.SelectMany(e => e.Fields).Sum(f => f.WordCount);

        private IReadOnlyCollection<IListElement> ListElements 
            => ListValues.Select(ToListElement).ReadOnly();

        /// <summary>
        /// A null property value is treated as an empty list. Any IEnumerable is accepted, and its
        /// items are handled as objects.
        /// </summary>
        private IEnumerable<object> ListValues => ((IEnumerable) field.Value)?.Cast<object>()
            ?? Enumerable.Empty<object>();

        /// <summary>
        /// Passed to the indexed overload of Select, so index is the item's zero-based position in
        /// the list.
        /// </summary>
        private IListElement ToListElement(object value, int index) => listElementFactory.Create(index, value);

        /// <summary>
        /// All returns true on an empty sequence, so a null or empty list is blank.
        /// </summary>
        public bool IsBlank => ListElements.All(e => e.IsBlank);
        
        /// <summary>
        /// List fields report no related items.
        /// </summary>
        public IReadOnlyCollection<Id> RelatedItemIds => Enumerable.Empty<Id>().ReadOnly();

        /// <summary>
        /// Each element exports under this field's name. The field description collects the element
        /// descriptions, while the frames of all elements are flattened into one array.
        /// </summary>
        public ExportedField Export(string parentName)
        {
            var elements = ListElements.Select(e => e.Export(Name)).ReadOnly();

            var description = new ExportedListFieldDescription(Id, elements.Select(e => e.Description));

            var exportedFrames = elements.SelectMany(e => e.ExportedFrames).ToArray();

            return new ExportedField(description, exportedFrames);
        }

        public IEnumerable<UniqueFrame> Import(
            IField sourceField, 
            ExportedFieldDescription description, 
            IEnumerable<UniqueFrame> deliveredFrames)
        {
            // HandleImport receives the description and both local functions, which capture this
            // method's arguments.
            return this.HandleImport(description, ImportCallback, CopyValues);

            IEnumerable<UniqueFrame> ImportCallback()
            {
                // A description of any other type aborts the import with a type mismatch
                // exception.
                if (!(description is ExportedListFieldDescription listFieldDescription))
                {
                    throw new ExportedFieldDescriptionTypeMismatchException(this, typeof(ExportedListFieldDescription), description);
                }

                // Elements come from the source list, not from this field's current value, so the
                // new list is rebuilt from source items.
                var sourceListField = sourceField.SameTypeAs(this);

                var matchedElementsAndDescriptions = MatchElementsWithDescriptions(
                    listFieldDescription, 
                    sourceListField.ListElements);

                // Sorting by index keeps the rebuilt array in source order even if descriptions
                // arrive out of order; for example, descriptions for indexes 2 and 0 produce
                // values for item 0 and then item 2.
                var sortedElementsAndDescriptions = matchedElementsAndDescriptions
                    .OrderBy(e => e.Description.Index).ToList();

                // With no matches the property is left untouched and every delivered frame is
                // returned as unused.
                if (!sortedElementsAndDescriptions.Any()) return deliveredFrames;

                // Every element imports against the full set of delivered frames, not only the
                // frames still left over.
                var translatedElements = sortedElementsAndDescriptions
                    .Select(edp => edp.Element.Import(edp.Description, deliveredFrames.ReadOnly()))
                    .ToList();

                // Source elements without a description are left out of the new value, since only
                // matched elements are written.
                field.Value = CreateElementList(sourceListField, translatedElements);

                // Frames used by any element are removed, and the rest go back to the caller.
                return deliveredFrames.Except(translatedElements.SelectMany(te => te.UsedFrames));
            }
            
            IEnumerable<UniqueFrame> CopyValues()
            {
                var sourceListField = sourceField.SameTypeAs(this);

                // The copy path copies the source property's value over this one as a whole.
                sourceListField.field.CopyValueTo(field);

                return deliveredFrames;
            }
        }

        /// <summary>
        /// Builds an array whose element type is the runtime type of the source list's first item,
        /// using a reflected List&lt;T&gt; and its ToArray. It is only reached after at least one
        /// element matched, so the source list is non-empty when First is called.
        /// </summary>
        private static object CreateElementList(
            ListField sourceListField, 
            IEnumerable<ImportedListElement> translatedElements)
        {
            var genericListType = typeof(List<>);

            var sourceListElementType = sourceListField.ListValues.First()
                .GetType();

            var listType = genericListType.MakeGenericType(sourceListElementType);

            var list = Activator.CreateInstance(listType);
            var addMethod = list.GetType().GetMethod(nameof(List<object>.Add));

            foreach (var element in translatedElements)
            {
                addMethod.Invoke(list, new object[] { element.TranslatedValue });
            }

            var toArrayMethod = list.GetType().GetMethod(nameof(List<object>.ToArray));
            // The property ends up holding an array, for example string[] for a list of strings,
            // not a List<T>.
            var elementArray = toArrayMethod.Invoke(list, new object[0]);
            
            return elementArray;
        }

        /// <summary>
        /// Inner join on index, so descriptions without a matching source element and elements
        /// without a description are both dropped. Duplicate indexes yield one pair per
        /// combination.
        /// </summary>
        private IReadOnlyCollection<ElementDescriptionPair> MatchElementsWithDescriptions(
            ExportedListFieldDescription listFieldDescription, 
            IReadOnlyCollection<IListElement> listElements)
        {
            var pairs = listFieldDescription.ListElementDescriptions
                .Join(
                    listElements,
                    d => d.Index,
                    e => e.Index,
                    (d, e) => new ElementDescriptionPair(e, d));

            return pairs.ReadOnly();
        }

        /// <summary>
        /// Pairs a source element with the exported description that shares its index.
        /// </summary>
        private class ElementDescriptionPair
        {
            public ElementDescriptionPair(IListElement element, IExportedListElementDescription description)
            {
                Element = element;
                Description = description;
            }

            public IListElement Element { get; }

            public IExportedListElementDescription Description { get; }
        }

        /// <summary>
        /// Mirrors the underlying property's required flag.
        /// </summary>
        public bool IsRequired { get => field.IsRequired; }
    }
}
