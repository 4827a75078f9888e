/*
 * Turns a platform field of type TField into an IField by picking one of several specialised
 * converters. Convert rejects null first. It then sends invalid or non-translatable fields to
 * ConvertToNonTranslatableField, and fields with no resolvable type or no matching converter to
 * ConvertToUnsupportedField. Otherwise it delegates to the single converter that supports the
 * type. Because the class itself implements ISupportedFieldConverter, one converter can appear in
 * another's Converters list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Fields
{
    public abstract class FieldConverter<TField> :
        ISupportedFieldConverter<TField>
    {
        private readonly IFieldValidator<TField> fieldValidator;

        protected FieldConverter(IFieldValidator<TField> fieldValidator)
        {
            this.fieldValidator = fieldValidator;
        }

        protected abstract IReadOnlyCollection<ISupportedFieldConverter<TField>> Converters { get; }

        public IField Convert(TField field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            
            // Validity and translatability are checked before the type, so an invalid field
            // becomes non-translatable even when a converter exists for its type.
            if (!fieldValidator.IsFieldValid(field) || !IsFieldTranslatable(field))
                return ConvertToNonTranslatableField(field);
            
            var fieldType = GetFieldType(field);
            if (fieldType == null)
                return ConvertToUnsupportedField(field);
            
            var converter = FindConverterFor(fieldType);
            if (converter == null)
            {
                var unsupportedField = ConvertToUnsupportedField(field);
                return unsupportedField;
            }
            
            return converter.Convert(field);
        }

        private ISupportedFieldConverter<TField> FindConverterFor(Type fieldType)
        {
            try
            {
                // SingleOrDefault returns null when no converter matches and throws when two
                // converters claim the same type. That case is logged and rethrown.
                return Converters.SingleOrDefault(f => f.IsFieldSupported(fieldType));
            }
            catch (InvalidOperationException e)
            {
                ConnectorContext.Log.Error($"More than one field factory found for {fieldType}.", e);
                throw;
            }
        }

        public bool IsFieldSupported(Type fieldType)
        {
            return Converters.Any(f => f.IsFieldSupported(fieldType));
        }

        protected abstract Type GetFieldType(TField field);
        protected abstract UnsupportedField ConvertToUnsupportedField(TField field);
        protected abstract bool IsFieldTranslatable(TField field);
        protected abstract NonTranslatableField ConvertToNonTranslatableField(TField field);
    }
}
