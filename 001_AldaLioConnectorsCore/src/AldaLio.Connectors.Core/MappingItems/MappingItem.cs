/*
 * Carries an Id with a name, path and mapped item id. Any caller can reassign Id, Name and Path,
 * but MappedItemId is fixed by the constructor.
 */
namespace AldaLio.Connectors.Core.MappingItems
{
    using Ids;

    public class MappingItem
    {
        public MappingItem(Id id, string name, string path, int mappedItemId)
        {
            Name = name;
            Path = path;
            Id = id;
            MappedItemId = mappedItemId;
        }

        public Id Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public int MappedItemId { get; private set; }
    }
}
