/*
 * Event declaration node whose DeclaredName, SetName and GetNameRange each pass the Name child to
 * VBImplUtil, so reading, renaming and locating the name all work on that one child.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Util;

  internal class EventDeclaration: EventDeclarationStub, IResolveDeclaration
  {
    internal EventDeclaration()
    {
    }

    public override string DeclaredName
    {
      get
      {
        return VBImplUtil.DeclaredName(Name);
      }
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
