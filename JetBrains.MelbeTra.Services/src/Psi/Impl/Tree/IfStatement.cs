/*
 * Assigns roles to an if statement's children, telling the then-branch from the else-branch by
 * their order.
 */
#pragma warning disable 618


using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class IfStatement: IfStatementStub, IIfStatement
  {
    public override ChildRole GetChildRole(TreeElement child)
    {
      if (child is IStatement)
      {
        ChildRole role = ChildRole.CSHARP_THEN;
        // Among the filtered children, the first statement is THEN and any later one is ELSE, so
        // for if (c) a; else b; a gets THEN and b gets ELSE.
        for (TreeElement item = GetNextFilteredChild(null); item != null; item = GetNextFilteredChild(item))
        {
          if (item is IStatement)
          {
            if (child == item)
              return role;

            role = ChildRole.CSHARP_ELSE;
          }
        }

        return ChildRole.NONE;
      }

      return base.GetChildRole(child);
    }
  }
}
