/*
 * Root of a translation tree with id and name; its top-level nodes are copied into an array at
 * construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Services.TranslationTree
{
   public class TranslationTree : ITranslationTree
   {
      public TranslationTree(string id, string name, IEnumerable<INode> nodes)
      {
         Id = id;
         Name = name;
         Nodes = nodes.ToArray();
      }

      public string Id { get; }
      public string Name { get; }
      public INode[] Nodes { get; }
   }
}
