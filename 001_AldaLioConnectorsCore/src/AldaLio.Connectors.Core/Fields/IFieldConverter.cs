/*
 * Declares converting a field of type TField into an IField.
 */
namespace AldaLio.Connectors.Core.Fields
{
    public interface IFieldConverter<in TField>
    {
        IField Convert(TField field);
    }
}
