/*
 * Named tree node without an id that groups child nodes; the children are copied into an array at
 * construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.Services.TranslationTree
{
   public class DisplayNode : INode
   {
      public DisplayNode(string name, IEnumerable<INode> children)
      {
         Name = name;
         Children = children.ToArray();
      }

      public string Name { get; }
      public INode[] Children { get; }
   }
}
