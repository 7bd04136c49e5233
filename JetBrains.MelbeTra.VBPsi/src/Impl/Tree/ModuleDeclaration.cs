/*
 * Exposes a VB module declaration's name and members through VBImplUtil: reading the declared
 * name, renaming and the name range all go through the identifier child that the base class finds
 * by its VB_NAME role, and member declarations are gathered from this node itself.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ModuleDeclaration : ModuleDeclarationStub, IResolveDeclaration{

    internal ModuleDeclaration()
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

    public override ITypeMemberDeclaration[] MemberDeclarations
    {
      get { return VBImplUtil.GetTypeMemberDeclarations(this); }
    }
  }
}
