/*
 * Helpers used by field implementations during import and export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;

namespace AldaLio.Connectors.Core.Fields
{
    public static class IFieldExtensions
    {
        public static IEnumerable<UniqueFrame> HandleImport(this IField field, ExportedFieldDescription description,
            Func<IEnumerable<UniqueFrame>> exported, Func<IEnumerable<UniqueFrame>> notExported)
        {
            // A non-null description means the field was exported, so its translation comes from
            // frames. Null means the source value is copied instead.
            return description != null ? exported() : notExported();
        }

        public static TField SameTypeAs<TField>(this IField source, TField target) where TField : class, IField
        {
            // Casts source to the target's type. The target itself is used only in the error
            // message.
            if (!(source is TField fieldSource))
                throw new SourceFieldTypeMismatchException(typeof(TField), target, source);
            return fieldSource;
        }

        public static IEnumerable<ExportedField> Export(this IEnumerable<IField> fields, string itemName)
        {
            // Non-exportable fields are filtered out, so their throwing Export is not reached
            // here.
            return fields.Where(f => f.IsExportable).Select(f => f.Export(itemName));
        }
    }
}
