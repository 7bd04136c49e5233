using JetBrains.MelbeTra.Psi.Util.Ucns;
using JetBrains.MelbeTra.Psi.CS;
using JetBrains.MelbeTra.Psi.Naming;
using JetBrains.MelbeTra.Linguistics;
using JetBrains.MelbeTra.Psi.Impl.Tree.Bodies;
using JetBrains.MelbeTra.Psi.Impl.Tree.Declarations;
using JetBrains.MelbeTra.Psi.Impl.Tree.Expressions.Lambda;
using JetBrains.MelbeTra.Psi.Impl.Tree.Expressions.Pointers;
using JetBrains.MelbeTra.Psi.Impl.Tree.Text;
using JetBrains.MelbeTra.Psi.Impl.Tree.Types;
using JetBrains.MelbeTra.Psi.Impl.Tree.Xml;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Impl.Xml;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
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
