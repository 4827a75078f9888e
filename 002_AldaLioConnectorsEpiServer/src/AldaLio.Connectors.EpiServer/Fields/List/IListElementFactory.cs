/*
 * Contract that builds a list element from a position index and an untyped value.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal interface IListElementFactory
    {
        IListElement Create(int index, object value);
    }
}
