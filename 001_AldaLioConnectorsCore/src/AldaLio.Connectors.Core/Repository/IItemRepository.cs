/*
 * Fetches one item by its Id, for a given language mapping and version number.
 */
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Repository
{
    public interface IItemRepository
    {
        IItem GetItem(Id id, ILanguageMapping languageMapping, int version);
    }
}
