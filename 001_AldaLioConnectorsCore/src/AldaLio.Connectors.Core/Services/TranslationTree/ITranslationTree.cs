/*
 * A translation tree has an id, a name and top-level nodes, and each node can nest further nodes
 * as its children.
 */
namespace AldaLio.Connectors.Core.Services.TranslationTree
{
    public interface ITranslationTree
    {
        string Id { get; }
        string Name { get; }
        INode[] Nodes { get; }
    }

    public interface INode
    {
        string Name { get; }
        INode[] Children { get; }
    }
}
