/*
 * Tree node with id and name; the two-argument constructor leaves it a leaf with an empty children
 * array, while the three-argument one copies the given children.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Services.TranslationTree
{
   public class TranslationNode : INode
   {
      public string Id { get; }
      public string Name { get; }
      public INode[] Children { get; } = new INode[0];

      public TranslationNode(string id, string name)
      {
         Id = id;
         Name = name;
      }

      public TranslationNode(string id, string name, IEnumerable<INode> children)
         : this(id, name)
      {
         Children = children.ToArray();
      }
   }
}
