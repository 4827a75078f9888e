/*
 * Claims properties whose type is exactly string and wraps them as ListElementStringProperty
 * fields.
 */
using System;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal class ListElementStringPropertyConverter : ISupportedFieldConverter<ListElementProperty>
    {
        public bool IsFieldSupported(Type fieldType) => fieldType == typeof(string);

        public IField Convert(ListElementProperty field) => new ListElementStringProperty(field);
    }
}
