/*
 * Names a VB operator declaration by the text of its operator-sign child, reporting a missing-name
 * placeholder and an invalid range when that child is absent.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class OperatorDeclaration : OperatorDeclarationStub, IResolveDeclaration
  {
    internal OperatorDeclaration()
    {
    }

    public override string DeclaredName
    {
      get
      {
        ITreeNode opSign = OpSign;
        return opSign != null ? ((IElement) opSign).GetText() : SharedImplUtil.MISSING_DECLARATION_NAME;
      }
    }

    public override void SetName(string name)
    {
      // The operator sign cannot be renamed, so any rename attempt fails here.
      throw new System.InvalidOperationException();
    }

    public override TextRange GetNameRange()
    {
      ITreeNode opSign = OpSign;
      // The range is the sign's position in the tree, matching the text DeclaredName returns.
      return opSign != null ? ((IElement) opSign).GetTreeTextRange() : TextRange.InvalidRange;
    }
  }
}
