/*
 * Configures the base FieldConverter for properties of list-element objects. It supplies the
 * string and XhtmlString converters and reads a property's CLR type. It wraps rejected properties
 * either as unsupported or as non-translatable fields.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class ListElementFieldConverter : FieldConverter<ListElementProperty>
    {
        private static readonly Type[] TranslatableTypes = new Type[]
        {
            typeof(string),
            typeof(EPiServer.Core.XhtmlString)
        };

        public ListElementFieldConverter(IFieldValidator<ListElementProperty> fieldValidator) 
            : base(fieldValidator)
        {
        }

        /// <summary>
        /// A new converter array is built on every read of this property.
        /// </summary>
        protected override IReadOnlyCollection<ISupportedFieldConverter<ListElementProperty>> Converters 
            => new ISupportedFieldConverter<ListElementProperty>[]
        {
            new ListElementStringPropertyConverter(),
            new ListElementXhtmlStringPropertyConverter()
        };

        protected override Type GetFieldType(ListElementProperty field) => field.Type;

        protected override UnsupportedField ConvertToUnsupportedField(ListElementProperty field) 
            => new UnsupportedListElementProperty(field);

        /// <summary>
        /// A property is translatable only when it carries the CultureSpecific attribute and its
        /// type is exactly string or XhtmlString. A derived type fails the equality check.
        /// </summary>
        protected override bool IsFieldTranslatable(ListElementProperty field) 
            => field.IsCultureSpecific && Array.Exists(TranslatableTypes, t => t == field.Type);

        protected override NonTranslatableField ConvertToNonTranslatableField(ListElementProperty field) 
            => new NonTranslatableListElementProperty(field);
    }
}
