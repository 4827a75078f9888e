/*
 * Smart-add queries: each has a key and returns items of type T for the given criteria, and T is
 * covariant.
 */
namespace AldaLio.Connectors.Core.SmartAdd
{
    public interface IQuery
    {
        string Key { get; }
    }

    public interface ISmartAddQuery<out T> : IQuery
    {
        T GetItems(object criteria);
    }
}
