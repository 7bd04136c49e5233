/*
 * Offers "Split into separate declarations" when the caret lies inside a declaration that has more
 * than one declarator. On execution, each declarator is extracted through MultipleDeclarationUtil.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.ContextActions.CSharp {
  [CSharpContextAction]
  public class DeclarationsListSplitAction: OneItemContextActionBase {
    public DeclarationsListSplitAction(ICSharpContextActionDataProvider provider): base(provider) {
    }

    IMultipleDeclarationNode FindMultipleDeclarationNode() {
      return (IMultipleDeclarationNode)GetSelectedElement(typeof(IMultipleDeclarationNode));
    }

    protected override bool IsAvailableInternal() {
      IMultipleDeclarationNode declarationNode = FindMultipleDeclarationNode();
      if (declarationNode == null) return false;

      // The whole caret tree range must lie inside the declaration node's range.
      if (!declarationNode.GetTreeTextRange().Contains(TreeOffset)) return false;

      // "int a;" has one declarator and nothing to split, while "int a, b;" has two.
      if (declarationNode.Declarators.Length <= 1) return false;

      return true;
    }
    /// <summary>
    /// Runs inside the PSI transaction that ContextActionBase.Execute opens, so every declarator is
    /// extracted within one command.
    /// </summary>
    protected override void ExecuteInternal() {
      IMultipleDeclarationNode declarationNode = FindMultipleDeclarationNode();

      foreach (IMultipleDeclarationMemberNode memberNode in declarationNode.Declarators) {
        MultipleDeclarationUtil.ExtractDeclaration(memberNode);
      }
    }

    public override string Text {
      get {
        return "Split into separate declarations";
      }
    }
  }
}
