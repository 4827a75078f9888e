/*
 * A node of the basket tree. Children are attached through AddChild and read back through
 * Children, and IsSelected is the only settable property, so selection can change after the node
 * is built.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface ITreeItem
    {
        string Id { get; }
        string ParentId { get; }
        string Name { get; }
        string Path { get; }
        string Url { get; }
        int Version { get; }
        ItemLanguage Language { get; }
        bool CanSelect { get; }
        bool IsSelected { get; set; }
        string IconPath { get; }

        ITreeItem[] Children { get; }

        void AddChild(ITreeItem child);
    }
}
