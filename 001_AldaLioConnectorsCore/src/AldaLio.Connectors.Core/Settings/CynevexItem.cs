/*
 * Immutable pair of an integer id and a name implementing ICynevexItem.
 */
namespace AldaLio.Connectors.Core.Settings
{
    public class CynevexItem : ICynevexItem
    {
        public CynevexItem(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
    }
}
