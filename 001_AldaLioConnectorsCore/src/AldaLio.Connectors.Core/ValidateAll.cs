/*
 * Field validator that accepts every field of any type.
 */
namespace AldaLio.Connectors.Core
{
    public class ValidateAll<TField> : IFieldValidator<TField>
    {
        public bool IsFieldValid(TField field)
        {
            return true;
        }
    }
}
