/*
 * Wraps a symbol table in chains of resolve filters for completion. One chain serves reference
 * expressions and another serves reference names. InitializerReferenceFilter hides a variable from
 * candidates inside its own initializer.
 */
using IAccessContext = JetBrains.MelbeTra.Psi.Resolve.IAccessContext;
using ISymbolFilter = JetBrains.MelbeTra.Psi.Resolve.ISymbolFilter;
using ISymbolTable = JetBrains.MelbeTra.Psi.Resolve.ISymbolTable;

namespace JetBrains.MelbeTra.Psi.Impl.Completion
{
  public class CompletionUtil
  {
    private CompletionUtil() { }

    public static Psi.Resolve.ISymbolTable ApplyReferenceExpressionFilters(IAccessContext context,
       IElement element, ISymbolTable symbolTable)
    {
      // A null table passes through as null. The filters are given to MultipleFilterSymbolTable in
      // this order. Compared with the name chain, this chain adds named-element, static,
      // initializer and local-last filters.
      if (symbolTable == null)
        return null;
      return new Psi.Impl.Resolve.MultipleFilterSymbolTable(symbolTable,
          Psi.Impl.Resolve.IsNamedElementFilter.INSTANCE,
          new Psi.Impl.Resolve.StaticFilter(context),
          new Psi.Impl.Resolve.AccessRightsFilter(context),
          Psi.Impl.Resolve.SameElementsFilter.INSTANCE,
          Psi.Impl.Resolve.OverriddenFilter.INSTANCE,
          new Psi.Impl.Resolve.StaticObjectMethodsFilter(context),
          new InitializerReferenceFilter(element),
          Psi.Impl.Resolve.LastCandidateIsLocalFilter.INSTANCE);
    }
    public static Psi.Resolve.ISymbolTable ApplyReferenceNameFilters(IAccessContext context,
     ISymbolTable symbolTable) {
      if (symbolTable == null)
        return null;
      // Names in these positions keep only types and namespaces, plus the imported-elements
      // filter.
      return new Psi.Impl.Resolve.MultipleFilterSymbolTable(symbolTable,
          Psi.Impl.Resolve.TypeOrNamespaceFilter.INSTANCE,
          Psi.Impl.Resolve.ImportedElementsFilter.INSTANCE,
          Psi.Impl.Resolve.SameElementsFilter.INSTANCE,
          new Psi.Impl.Resolve.AccessRightsFilter(context),
          Psi.Impl.Resolve.OverriddenFilter.INSTANCE,
          new Psi.Impl.Resolve.StaticObjectMethodsFilter(context));
    }
  }

  public class InitializerReferenceFilter : Psi.Impl.Resolve.SimpleSymbolFilter {
      private IElement myElement;
      /// <summary>
      /// Found on the first variable candidate and kept. myElement is nulled after that search, so
      /// it runs once per filter.
      /// </summary>
      private IDeclaredElement myVariable = null; // no array support

      public InitializerReferenceFilter(IElement element) {
        myElement = element;
      }

      public override bool Accepts(Psi.Resolve.ISymbolInfo info) {
        if (info.DeclaredElementInfo.IsVariable) {
          if (myVariable == null && myElement != null) {
            // Takes the nearest enclosing variable declaration and checks whether its initializer
            // or value expression contains the element: in "int x = x + 1;" the second x lies in
            // x's initializer, so x is rejected.
            IVariableDeclaration decl = (IVariableDeclaration)
              myElement.GetContainingElement(typeof(IVariableDeclaration), false);
            if (decl != null) {
              ITreeNode node = myElement.ToTreeNode();
              if (decl is ILocalVariableDeclaration) {
                IVariableInitializer initial = ((ILocalVariableDeclaration) decl).Initial;
                if (initial != null && initial.ToTreeNode().Contains(node))
                  myVariable = decl.DeclaredElement;
              } else if (decl is ILocalConstantDeclaration) {
                IExpression expression = ((ILocalConstantDeclaration) decl).ValueExpression;
                if (expression != null && expression.ToTreeNode().Contains(node))
                  myVariable = decl.DeclaredElement;
              } else if (decl is IFieldDeclaration) {
                IVariableInitializer initial = ((IFieldDeclaration) decl).Initial;
                if (initial != null && initial.ToTreeNode().Contains(node))
                  myVariable = decl.DeclaredElement;
              } else if (decl is IConstantDeclaration) {
                IExpression expression = ((IConstantDeclaration) decl).ValueExpression;
                if (expression != null && expression.ToTreeNode().Contains(node))
                  myVariable = decl.DeclaredElement;
              } else if (decl is IEventDeclaration) {
                IVariableInitializer initial = ((IEventDeclaration) decl).Initial;
                if (initial != null && initial.ToTreeNode().Contains(node))
                  myVariable = decl.DeclaredElement;
              }
            }
            myElement = null;
          }
          // With no enclosing initializer, every variable is accepted.
          if (myVariable == null)
            return true;
          if (info.DeclaredElementInfo.IsVariable &&
              info.GetDeclaredElement().Equals(myVariable))
            return false;
        }
        return true;
      }

      public override ResolveErrorType ErrorType {
        // Symbols this filter rejects are reported as an ignorable error.
        get { return ResolveErrorType.IGNORABLE; }
      }
  }
}
