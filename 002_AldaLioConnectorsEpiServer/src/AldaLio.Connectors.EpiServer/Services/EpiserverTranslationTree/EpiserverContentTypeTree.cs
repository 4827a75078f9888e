/*
 * Converts page and block content types into translation-tree nodes. Each type becomes a
 * DisplayNode with one TranslationNode per property, or a lone TranslationNode when it has no
 * children. Page types also get a "Metadata properties" DisplayNode listing the translatable
 * metadata properties.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Services.TranslationTree;
using AldaLio.Connectors.EpiServer.Settings.Api;
using static AldaLio.Connectors.Core.IEnumerableExtensions;

namespace AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree
{
    internal class EpiserverContentTypeTree : IEpiserverContentTypeTree
    {
        /// <summary>
        /// The metadata group is appended after the ordinary properties, so it is always the last
        /// child. Because that append always happens, the list is never empty, and each page type
        /// always becomes a DisplayNode.
        /// </summary>
        public IReadOnlyCollection<INode> GetPageNodes(IReadOnlyCollection<IEpiserverContentType> pageTypes)
        {
            return pageTypes.Select(pt =>
            {
                var metadataProperties = GetMetadataProperties(pt);
                var metaDataProperties = ToDisplayNode("Metadata properties", metadataProperties);

                var propertiesWithoutMetadata = GetProperties(pt);
                propertiesWithoutMetadata.Add(metaDataProperties);

                return ToNode(pt.Id.ToString(), pt.Name, propertiesWithoutMetadata);
            }).ReadOnly();
        }

        /// <summary>
        /// A block type with no properties becomes a single TranslationNode whose id is the block
        /// type's id.
        /// </summary>
        public IReadOnlyCollection<INode> GetBlockNodes(IReadOnlyCollection<IEpiserverContentType> blockTypes)
        {
            return blockTypes.Select(bt => ToNode(bt.Id.ToString(), bt.Name, GetProperties(bt))).ReadOnly();
        }

        /// <summary>
        /// This returns a mutable List so GetPageNodes can append the metadata group to it. Each
        /// node id is the property id as a string.
        /// </summary>
        private static List<INode> GetProperties(IEpiserverContentType contentType)
        {
            return contentType.GetProperties()
                .Select(p => ToTranslationNode(p.Id.ToString(), p.Name))
                .ToList();
        }

        /// <summary>
        /// Each node id comes from ExcludedMetadataPropertyDto.FromExcludedMetadata for the pair of
        /// content type id and metadata property. The display name comes from the platform's
        /// TranslateDisplayName, which is given the content type's name.
        /// </summary>
        private static IEnumerable<INode> GetMetadataProperties(IEpiserverContentType contentType)
        {
            return TranslatableMetadataProperties.All
                .Select(tmp => new
                {
                    MetadataField = new EpiserverContentTypeMetadataProperty(contentType.Id, tmp),
                    DisplayName = EPiServer.DataAbstraction.PropertyDefinition.TranslateDisplayName(tmp, contentType.Name)
                })
                .Select(tmp => ToTranslationNode(ExcludedMetadataPropertyDto.FromExcludedMetadata(tmp.MetadataField), tmp.DisplayName))
                .ReadOnly();
        }

        private static INode ToTranslationNode(string id, string name)
        {
            return new TranslationNode(id, name);
        }

        private static INode ToDisplayNode(string name, IEnumerable<INode> nodes)
        {
            return new DisplayNode(name, nodes);
        }

        /// <summary>
        /// The cast gives both branches of the conditional a common type.
        /// </summary>
        private static INode ToNode(string id, string name, List<INode> nodes)
        {
            return nodes.Any() ? (INode)new DisplayNode(name, nodes) : new TranslationNode(id, name);
        }
    }
}
