/*
 * An item identified by an integer id and carrying a name.
 */
namespace AldaLio.Connectors.Core.Settings
{
    public interface ICynevexItem
    {
        int Id { get; }
        string Name { get; }
    }
}
