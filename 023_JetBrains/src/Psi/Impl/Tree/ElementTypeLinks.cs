using Psi.Util.Ucns;
using Psi.CS;
using Psi.Naming;
using JetBrains.MelbeTra.Linguistics;
using Psi.Impl.Tree.Bodies;
using Psi.Impl.Tree.Declarations;
using Psi.Impl.Tree.Expressions.Lambda;
using Psi.Impl.Tree.Expressions.Pointers;
using Psi.Impl.Tree.Text;
using Psi.Impl.Tree.Types;
using Psi.Impl.Tree.Xml;
using Psi.Impl.Tree;
using Psi.Impl.Xml;
using Psi.Tree;
using Psi.Util;

namespace Psi.Impl.Tree
{
  /// <summary>
  /// Element type codes up to 161 are tokens, and composite elements start at 162.
  /// </summary>
  public abstract class ElementTypeLinks
  {
    public const short CSHARP_TOKEN_LAST = 161;
    public const short CSHARP_ELEMENT_FIRST = 162;
  }
}
