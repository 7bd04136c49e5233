/*
 * Placeholder argument that reports itself invalid, has unknown kind, gives every child no role
 * and ignores SetKind. ReplaceBy swaps it for a real argument under a write lock and returns the
 * inserted argument.
 */
using JetBrains.MelbeTra.Shell;


namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class FakeArgument : ArgumentStub, IArgument
  {
    public override ChildRole GetChildRole(TreeElement child)
    {
      return ChildRole.NONE;
    }

    public ParameterKind Kind
    {
      get
      {
        return ParameterKind.UNKNOWN;
      }
    }

    public IArgument ReplaceBy(IArgument argument)
    {
      IArgument newArgument;
      using (WriteLockCookie.Create(IsPhysical()))
      {
        newArgument = (IArgument) ModifyUtil.ReplaceChild(ToTreeNode(), argument.ToTreeNode()).ToElement();
      }
      return newArgument;
    }

    public void SetKind(ParameterKind parameterKind)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitArgument(this);
    }

    public override bool IsValid()
    {
      return false;
    }
  }
}
