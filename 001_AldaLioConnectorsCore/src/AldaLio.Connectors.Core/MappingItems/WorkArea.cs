/*
 * Id and name of a work area; only this assembly can create an empty instance or change either
 * value.
 */
namespace AldaLio.Connectors.Core.MappingItems
{
    public sealed class WorkArea
    {
        internal WorkArea() { }

        public WorkArea(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; internal set; }

        public string Name { get; internal set; }
    }
}
