/*
 * Judges one field's validity; it is contravariant in TField, so a validator for a base type also
 * serves derived fields.
 */
namespace AldaLio.Connectors.Core
{
    public interface IFieldValidator<in TField>
    {
        bool IsFieldValid(TField field);
    }
}
