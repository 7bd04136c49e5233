/*
 * Builds a reference name from a single identifier token appended as its only child; GetChildRole
 * gives CSHARP_REFERENCE only to that first filtered child when it is an identifier, and NONE to
 * all else.
 */
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class SimpleReferenceName : ReferenceName
  {
    internal SimpleReferenceName(TreeElement identifier)
    {
      AppendNewChild(identifier);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      TreeElement firstChild = GetNextFilteredChild(null);
      if (firstChild == null)
        return ChildRole.NONE;

      // A node that belongs to another parent gets no role here.
      if (child.parent != this)
        return ChildRole.NONE;

      if (firstChild.type == CSharpTokenType.IDENTIFIER)
      {
        if (firstChild != child)
          return ChildRole.NONE;

        return ChildRole.CSHARP_REFERENCE;
      }
      return ChildRole.NONE;
    }

    public override string ToString()
    {
      return GetType().Name + ":(NameIdentifier:" + NameIdentifier.Name + ")";
    }
  }
}
