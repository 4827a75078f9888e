/*
 * Claims EPiServer properties whose value type is, or implements, IList<T> and hands them to
 * ListField with the shared element factory. LinkItemCollection is refused explicitly, as is any
 * type whose own generic arguments include ContentReference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class ListFieldConverter : ISupportedFieldConverter<PropertyData>
    {
        private readonly IListElementFactory listElementFactory;
        private readonly List<Type> excludedListElementTypes = new List<Type>
        {
            typeof(ContentReference)
        };

        public ListFieldConverter(IListElementFactory listElementFactory)
        {
            this.listElementFactory = listElementFactory;
        }

        /// <summary>
        /// A null type is refused. Only the type's own generic arguments are checked, so a
        /// non-generic class that implements IList&lt;ContentReference&gt; passes the exclusion
        /// check.
        /// </summary>
        public bool IsFieldSupported(Type fieldType) =>
            fieldType != null &&
            fieldType != typeof(LinkItemCollection) && 
            IsIList(fieldType) && 
            fieldType.GetGenericArguments().All(t => !excludedListElementTypes.Contains(t));

        /// <summary>
        /// Recursive: true if the type is a constructed IList&lt;T&gt; or any of its interfaces is.
        /// For example, List&lt;string&gt; qualifies through its IList&lt;string&gt; interface.
        /// </summary>
        private static bool IsIList(Type fieldType)
            => fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(IList<>) ||
                fieldType.GetInterfaces().Any(IsIList);

        public IField Convert(PropertyData field) => new ListField(field, listElementFactory);
    }
}
