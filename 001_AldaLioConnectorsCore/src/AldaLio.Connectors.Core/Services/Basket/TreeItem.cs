/*
 * Shared base node for both basket tree types. It holds id, parent id, display and link data that
 * never change after construction, a settable IsSelected flag, and a private child list that only
 * AddChild can grow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public abstract class TreeItem : ITreeItem
    {
        /// <summary>
        /// Children are kept in the order they were added.
        /// </summary>
        private readonly List<ITreeItem> childrenList = new List<ITreeItem>();

        protected TreeItem(string id, string parentId, string name, string path, string itemUrl, int version, ItemLanguage language, 
            bool canSelect, bool isSelected, string iconPath)
        {
            Id = id;
            ParentId = parentId;
            Name = name;
            Path = path;
            Url = itemUrl;
            Version = version;
            Language = language;
            CanSelect = canSelect;
            IsSelected = isSelected;
            IconPath = iconPath;
        }

        public string Id { get; }
        public string ParentId { get; }
        public string Name { get; }
        public string Path { get; }
        public string Url { get; }
        public int Version { get; }
        public ItemLanguage Language { get; }
        public bool CanSelect { get; }
        public bool IsSelected { get; set; }
        public string IconPath { get; }
        /// <summary>
        /// Each read returns a new array, so callers cannot change the child list through it, and
        /// repeated reads allocate repeatedly.
        /// </summary>
        public ITreeItem[] Children => childrenList.ToArray();

        public void AddChild(ITreeItem child)
        {
            // Null children are rejected here, so Children never contains null.
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }

            childrenList.Add(child);
        }
    }
}
