using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  /// <summary>
  /// Offered on a local variable declaration with an expression initializer, with the caret between
  /// the name and the value.
  /// </summary>
  [CSharpContextAction]
  public class SplitDeclarationAction : OneItemContextActionBase
  {
    public SplitDeclarationAction (ICSharpContextActionDataProvider provider) : base (provider) { }

    protected override bool IsAvailableInternal()
    {
      ILocalVariableDeclaration decl = FindLocalVariableDeclaration();

      // Only declaration statements and for-loop initializers are supported
      IDeclarationStatement parentStatement = DeclarationStatementNavigator.GetByVariableDeclaration(decl);
      // The navigators are called before the null check on decl, so they are reached even when no
      // declaration is selected.
      if (parentStatement == null && ForStatementNavigator.GetByInitializerDeclaration(decl) == null) return false;

      if (decl == null || decl.Initial == null) return false;
	  
      ILocalVariableDeclarationNode node = (ILocalVariableDeclarationNode)decl.ToTreeNode();
      if (node.AssignmentSign == null) return false;

      IVariableInitializer init = decl.Initial;
      // Array initializers such as "{1, 2}" cannot stand alone as an assignment value, so they are
      // rejected.
      if (!(init is IExpressionInitializer)) return false; // Only works with expressions

      TextRange textRangeBetweenOperands = new TextRange(node.NameIdentifier.GetTreeStartOffset(), init.GetTreeStartOffset());
      // Invalid when the name does not come before the initializer.
      if (! textRangeBetweenOperands.IsValid) return false;
      return textRangeBetweenOperands.Contains(TreeOffset);
    }

    ILocalVariableDeclaration FindLocalVariableDeclaration()
    {
      return (ILocalVariableDeclaration) GetSelectedElement(typeof(ILocalVariableDeclaration));
    }
    
    public override string Text
    {
      get { return "Split declaration and assignment"; }
    }
  }
}
