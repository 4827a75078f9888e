/*
 * Matches only the exact XhtmlString type, so subclasses such as ContentArea are not taken.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System;
    using Connectors.Core.Fields;
    using EPiServer.Core;

    internal class ListElementXhtmlStringPropertyConverter : ISupportedFieldConverter<ListElementProperty>
    {
        public bool IsFieldSupported(Type fieldType) => fieldType == typeof(XhtmlString);

        public IField Convert(ListElementProperty field) => new ListElementXhtmlStringProperty(field);
    }
}
