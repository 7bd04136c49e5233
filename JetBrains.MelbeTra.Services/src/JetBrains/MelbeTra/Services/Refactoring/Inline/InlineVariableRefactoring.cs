/*
 * Inlines a local variable or local constant: every reference to it is replaced by its initializer
 * expression, and its declaration is removed. CheckVariable acts as the gate. It throws a specific
 * exception for a missing declaration, a missing initializer, a bare null initializer, a
 * declaration of another kind, or any write usage. The constructor runs that check and caches the
 * references that Execute later rewrites.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.Inline {
  /// <summary>
  /// This service contains implementation for an Inline refactoring.
  /// 
  /// Note, this service handles only local variables and local constants usages.
  /// </summary>
  public class InlineVariableRefactoring {
    private IVariable myVariable;
    /// <summary>
    /// References are found once in the constructor, so edits made between construction and Execute
    /// are not reflected here.
    /// </summary>
    private IReference[] myReferences;

    public InlineVariableRefactoring(IVariable variable) {
      Logger.Assert(variable is ILocalVariable || variable is ILocalConstant);
      CheckVariable(variable);
      myVariable = variable;
      myReferences = FindReferences(variable);
    }

    private static IReference[] FindReferences(IVariable variable) {
      // Searches the variable's whole accessibility domain without progress reporting.
      return variable.GetManager().Finder.FindReferences(variable, variable.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);
    }

    /// <summary>
    /// Static and public, so a caller can validate a variable before constructing the refactoring;
    /// only the first declaration is inspected.
    /// </summary>
    public static void CheckVariable(IVariable variable) {
      IDeclaration[] declarations = variable.GetDeclarations();
      if (declarations.Length == 0) {
        throw new VariableHasNoDeclarationException(variable.ShortName);
      }
      IDeclaration declaration = declarations[0];
      ILocalVariableDeclaration variableDeclaration = declaration as ILocalVariableDeclaration;
      if (variableDeclaration != null) {
        if (variableDeclaration.Initial == null) {
          throw new VariableDoesNotHaveInitializerException(variable.ShortName);
        }
        // Compares the initializer's source text, so only an initializer written exactly as null
        // is rejected here.
        if (variableDeclaration.Initial.ToTreeNode().GetText() == "null") {
          throw new VariableHasNullInitializerException(variable.ShortName);
        }
      }
      ILocalConstantDeclaration constantDeclaration = declaration as ILocalConstantDeclaration;
      if (constantDeclaration != null) {
        if (constantDeclaration.ValueExpression == null) {
          throw new VariableDoesNotHaveInitializerException(variable.ShortName);
        }
        if (constantDeclaration.ValueExpression.ToTreeNode().GetText() == "null") {
          throw new VariableHasNullInitializerException(variable.ShortName);
        }
      }

      // Reached without throwing only when the declaration is of another kind, since a variable or
      // constant that failed the checks above has already thrown.
      if (variableDeclaration == null && constantDeclaration == null) {
        throw new CanInlineOnlyVariableOrConstantException();
      }

      // Check there are no write usages
      IReference[] references = FindReferences(variable);
      foreach (IReference reference in references) {
        IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
        if (referenceExpression != null) {
          ExpressionAccessType accessType = referenceExpression.GetAccessType();
          // Any reference whose access type has the Write bit set rejects the variable; references
          // whose element is not a reference expression are not checked.
          if ((accessType & ExpressionAccessType.Write) != 0) {
            throw new VariableHasWriteUsagesException(variable.ShortName);
          }
        }
      }
    }
    
    /// <summary>
    /// A local lives inside one method body, so only the document holding its declaration is
    /// returned.
    /// </summary>
    public IDocument[] GetDocuments() {
      IDeclaration declaration = myVariable.GetDeclarations()[0];
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(declaration.GetContainingFile().ProjectItem);
      IDocument[] documents = {document};
      return documents;
    }
    
    /// <summary>
    /// Performs the inline refactoring
    /// </summary>
    public void Execute() {
      // The initializer is read from the declaration before any reference is replaced, and the
      // same expression is passed to every ReplaceBy call.
      IDeclaration declaration = myVariable.GetDeclarations()[0];
      IExpression initializerExpression = null;

      // Variable case
      ILocalVariableDeclaration variableDeclaration = declaration as ILocalVariableDeclaration;
      if (variableDeclaration != null) {
        initializerExpression = PsiUtil.GetInitializerExpression(variableDeclaration);
      }

      // Constant case
      ILocalConstantDeclaration constantDeclaration = declaration as ILocalConstantDeclaration;
      if (constantDeclaration != null) {
        initializerExpression = constantDeclaration.ValueExpression;
      }

      // Replace references with declaration's initializer
      foreach(IReference reference in myReferences) {
        IReferenceExpression referenceExpression = (IReferenceExpression) reference.GetElement();
        if(referenceExpression != null) {
          referenceExpression.ReplaceBy(initializerExpression);
        }
      }

      // Remove their declarations
      IDeclarationStatement declarationStatement = null;
      // Just this constant or variable is removed from its declaration statement, and only after
      // every reference has been replaced.
      if (constantDeclaration != null) {
        declarationStatement = DeclarationStatementNavigator.GetByConstantDeclaration(constantDeclaration);
        declarationStatement.RemoveConstantDeclaration(constantDeclaration);
      }
      if (variableDeclaration != null) {
        declarationStatement = DeclarationStatementNavigator.GetByVariableDeclaration(variableDeclaration);
        declarationStatement.RemoveVariableDeclaration(variableDeclaration);
      }
    }
  }
}
