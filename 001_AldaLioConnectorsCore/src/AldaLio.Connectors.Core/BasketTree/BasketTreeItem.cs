/*
 * Node of the basket tree that BasketTreeBuilder builds. It holds identity, display strings,
 * selectability, language, an optional version and validation result, and a child list. Children
 * stays null until the first AddChild, so code that reads a leaf must handle null.
 */
using AldaLio.Connectors.Core.Ids;
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.BasketTree
{
    public class BasketTreeItem
    {
        public BasketTreeItem(Id id, string name, string path, string iconPath, Id parentId, bool canSelect, string language, TreeItemValidationResult treeItemValidationResult)
        {
            Id = id;
            Name = name;
            Path = path;
            CanSelect = canSelect;
            IconPath = iconPath;
            ParentId = parentId;
            ValidationResult = treeItemValidationResult;
            Language = language;
        }

        /// <summary>
        /// Same as the first constructor but also sets Version; the first constructor leaves
        /// Version null.
        /// </summary>
        public BasketTreeItem(Id id, string name, string path, string iconPath, Id parentId, bool canSelect, string version, string language, TreeItemValidationResult treeItemValidationResult) : this(id, name, path, iconPath, parentId, canSelect, language, treeItemValidationResult)
        {
            Version = version;
        }

        public List<BasketTreeItem> Children { get; private set; }

        public string Name { get; private set; }

        public Id Id { get; private set; }

        public string Path { get; private set; }

        public string Version { get; private set; }

        public string Language { get; private set; }

        /// <summary>
        /// ParentId and ValidationResult are the only members with public setters; the rest are
        /// fixed by the constructors or AddChild.
        /// </summary>
        public Id ParentId { get; set; }

        public bool CanSelect { get; private set; }

        public string IconPath { get; private set; }

        public TreeItemValidationResult ValidationResult { get; set; }

        /// <summary>
        /// Rejects null and creates the list on first use; duplicate checking is left to callers
        /// such as LinkItems.
        /// </summary>
        public void AddChild(BasketTreeItem child)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));

            if (Children == null)
            {
                Children = new List<BasketTreeItem>();
            }

            Children.Add(child);
        }
    }
}
