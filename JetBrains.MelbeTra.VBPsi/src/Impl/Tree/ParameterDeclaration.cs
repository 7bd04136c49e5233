/*
 * Gives a parameter declaration its name behavior by passing its Name child to VBImplUtil, which
 * supplies the declared name, renames by replacing the identifier, and reports the name's text
 * range.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ParameterDeclaration : ParameterDeclarationStub, IResolveDeclaration
  {
    internal ParameterDeclaration()
    {
    }

    public override string DeclaredName
    {
      get { return VBImplUtil.DeclaredName(Name); }
    }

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
