/*
 * Holds the block type nodes as a translation tree named "Blocks" with a fixed Id string, copying
 * the given nodes into an array once at construction.
 */
using AldaLio.Connectors.Core.Services.TranslationTree;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree
{
    public class BlockTree : ITranslationTree
    {
        public BlockTree(IEnumerable<INode> nodes)
        {
            Nodes = nodes.ToArray();
        }

        public string Id => "excludedBlockTypeIds";
        public string Name => "Blocks";
        public INode[] Nodes { get; }
    }
}
