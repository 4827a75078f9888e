/*
 * Holds the page type nodes as a translation tree named "Pages" with a fixed Id string, copying
 * the given nodes into an array once at construction.
 */
using AldaLio.Connectors.Core.Services.TranslationTree;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree
{
    public class PageTree : ITranslationTree
    {
        public string Id => "excludedPageTypePropertyIds";
        public string Name => "Pages";
        public INode[] Nodes { get; }

        public PageTree(IEnumerable<INode> nodes)
        {
            Nodes = nodes.ToArray();
        }
    }
}
