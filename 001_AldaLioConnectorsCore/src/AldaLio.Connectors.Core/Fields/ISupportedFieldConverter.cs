/*
 * Joins IFieldConverter and IFieldSupportCheck for one field type, adding no members; TField is
 * contravariant.
 */
namespace AldaLio.Connectors.Core.Fields
{
    public interface ISupportedFieldConverter<in TField> : IFieldConverter<TField>, IFieldSupportCheck
    {
    }
}
