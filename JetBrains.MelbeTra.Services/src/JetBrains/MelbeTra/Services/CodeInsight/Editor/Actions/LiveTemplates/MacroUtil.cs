/*
 * Collects the variables visible at a code location, and resolves a piece of expression text to
 * the element it refers to, for use by live-template macros. GetVisibleVariables narrows the
 * resolver's symbol table through a chain of filters and sorts the result with the nested
 * comparer. ResultToDeclaredElement parses the text as a detached expression and resolves it as if
 * it stood at the expression offset in the edited file. Both methods work on the PSI tree of that
 * file.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using System.Collections;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.ProjectModel;
  using PsiManager=JetBrains.MelbeTra.Psi.PsiManager;
  using _Object=System.Object;

  /// <summary>
  /// It is sealed and has a private constructor, so only its static members are used.
  /// </summary>
  public sealed class MacroUtil
  {
    private MacroUtil()
    {
    }
    
    /// <summary>
    /// Returns the variables whose names start with prefix; an empty prefix matches every name.
    /// Only variables the location may access, that fit its static context and that pass the
    /// initializer filter are kept, and a name bound to several symbols contributes each of them.
    /// </summary>
    public static IVariable[] GetVisibleVariables(IElement element, string prefix)
    {
      OneReferenceResolver resolver = new OneReferenceResolver(element);
      ISymbolTable symbolTable = resolver.GetSymbolTable();

      IAccessContext accessContext = new ElementAccessContext(element);

      symbolTable = symbolTable.Filter(JetBrains.MelbeTra.Psi.Impl.Resolve.VariableFilter.INSTANCE);
      symbolTable = symbolTable.Filter(
        new JetBrains.MelbeTra.Psi.Impl.Resolve.AccessRightsFilter(accessContext));
      symbolTable = symbolTable.Filter(new JetBrains.MelbeTra.Psi.Impl.Resolve.StaticFilter(accessContext));
      symbolTable = symbolTable.Filter(
        new JetBrains.MelbeTra.Psi.Impl.Completion.InitializerReferenceFilter(element));

      ArrayList variables = new ArrayList();
      foreach (string name in symbolTable.Names(prefix))
      {
        foreach (ISymbolInfo symbolInfo in symbolTable.GetAllSymbolInfos(name))
        {
          variables.Add((IVariable)symbolInfo.GetDeclaredElement());
        }
      }

      // The result is in the reverse of LookupUtil.CompareVariables order, because the comparer
      // negates it.
      variables.Sort(new VariableComparer());

      return (IVariable[])variables.ToArray(typeof(IVariable));
    }

    /// <summary>
    /// Returns null when the file has no PSI tree, when the text does not parse as an expression or
    /// when the expression has no reference. Otherwise it returns what the first reference resolves
    /// to.
    /// </summary>
    public static IDeclaredElement ResultToDeclaredElement(string text, IExpressionContext context)
    {
      IProjectItem projectItem = context.Editor.Document.ProjectItem;
      PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());
      // Committing first makes the PSI tree match the editor text before the node at the offset is
      // looked up.
      psiManager.CommitAllDocuments();
      IFile psiFile = psiManager.GetPsiFile(projectItem);
      if (psiFile == null) return null;

      IElement contextElement = psiFile.ToTreeNode().FindNodeAt(new JetBrains.MelbeTra.Util.TextRange(
        context.ExpressionOffset)).ToElement();

      IExpression expression = psiManager.ElementFactory.CreateExpression(text);
      if (expression == null)
        return null;

      // Gives the detached expression the scope of the node at the offset, so its names resolve as
      // they would at that point.
      expression.ToTreeNode().SetResolveContextForDummyContainer(contextElement.ToTreeNode());

      IInvocationExpression invocationExpression = expression as IInvocationExpression;
      // For a call such as "Foo(x)" only "Foo" is resolved, which yields the method itself.
      if (invocationExpression != null)
        expression = invocationExpression.InvokedExpression;

      IReference[] references = expression.GetReferences();
      if (references.Length == 0)
        return null;

      return references[0].Resolve();
    }

    private class VariableComparer : IComparer
    {
      public int Compare(_Object x, _Object y)
      {
        IDeclaredElement xVar = x as IDeclaredElement;
        IDeclaredElement yVar = y as IDeclaredElement;
        // Both items must be declared elements, which holds for the IVariable array sorted above.
        JetBrains.MelbeTra.Util.Logger.Assert(xVar != null && yVar != null);
        IDeclaredElementInfo xInfo = new DeclaredElementInfo(xVar);
        IDeclaredElementInfo yInfo = new DeclaredElementInfo(yVar);
        return -JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupUtil.
          CompareVariables(xInfo, yInfo);
      }
    }
  }
}
