/*
 * Gives a VB enum member declaration its name behaviour: DeclaredName, SetName(string) and
 * GetNameRange all pass the Name identifier child, found by the stub's role lookup, to VBImplUtil.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class EnumMemberDeclaration : EnumMemberDeclarationStub, IResolveDeclaration
  {
    internal EnumMemberDeclaration()
    {
    }

    public override string DeclaredName => VBImplUtil.DeclaredName(Name);

    public override void SetName(string name)
    {
      VBImplUtil.ReplaceIdentifier(Name, name);
    }

    public override TextRange GetNameRange()
    {
      return VBImplUtil.GetNameRange(Name);
    }
  }
}
