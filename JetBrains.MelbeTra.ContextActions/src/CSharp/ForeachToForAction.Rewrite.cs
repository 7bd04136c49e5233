using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  public partial class ForeachToForAction
  {
    private static readonly string[] ourIndexNames = new string[] { "i", "j", "k", "index" };

    /// <summary>
    /// "foreach (T x in c) body" becomes "for (int i = 0; i &lt; c.Count; i++) { T x = (T) c[i];
    /// body }": Length for an array, the element read by GetValue from an Array, no cast where the
    /// element is a T already, and an index name that the member does not use yet. The new for
    /// statement goes on to the template over the index's name (ExecuteInternalPostPSITransaction).
    /// </summary>
    protected override object[] ExecuteInternalEx(params object[] param)
    {
      IForeachStatement foreachStatement = FindForeachStatement();
      IForeachVariableDeclaration iterator = foreachStatement.IteratorDeclaration;
      IType iteratorType = ((IVariable) iterator.DeclaredElement).Type;
      string typeText = ((IForeachVariableDeclarationNode) iterator.ToTreeNode()).TypeUsage.GetText();
      string collection = foreachStatement.Collection.GetText();
      if (!(foreachStatement.Collection is IReferenceExpression || foreachStatement.Collection is IThisExpression))
        collection = "(" + collection + ")";
      string index = IndexName(foreachStatement);

      IType collectionType = foreachStatement.Collection.Type();
      IType elementType = PsiManager.Predefined.Type.Object;
      string count = ".Count";
      string element = collection + "[" + index + "]";
      if (collectionType is IArrayType)
      {
        elementType = ((IArrayType) collectionType).ElementType;
        count = ".Length";
      }
      else if (((IDeclaredType) collectionType).GetTypeElement().Equals(PsiManager.Predefined.Type.Array.GetTypeElement()))
      {
        count = ".Length";
        element = collection + ".GetValue(" + index + ")";
      }
      else
      {
        ITypeElement genericList = PsiManager.Predefined.Type.GenericIList.GetTypeElement();
        ISubstitution substitution = genericList == null ? null : TypeElementUtil.GetAncestorSubstitution(((IDeclaredType) collectionType).GetTypeElement(), genericList);
        if (substitution != null)
          elementType = substitution.Apply(TypeFactory.CreateType(genericList.TypeParameters[0]));
      }
      if (!elementType.Equals(iteratorType))
        element = "(" + typeText + ") " + element;

      IForStatement forStatement = (IForStatement) PsiManager.ElementFactory.CreateStatement(
        "for (int " + index + " = 0; " + index + " < " + collection + count + "; " + index + "++) { " + typeText + " " + iterator.DeclaredName + " = " + element + "; }", new object[0]);
      IBlock forBody = (IBlock) forStatement.Body;
      IStatement elementDeclaration = forBody.Statements[0];
      if (foreachStatement.Body is IBlock)
      {
        IBlock body = (IBlock) foreachStatement.Body;
        if (body.Statements.Length > 0)
          forBody.AddStatementsRangeAfter(body.GetAllStatementsRange(), elementDeclaration);
      }
      else
        forBody.AddStatementAfter(foreachStatement.Body, elementDeclaration);

      IStatement result = foreachStatement.ReplaceBy(forStatement);
      FormatWithDefaultProfile(result);
      return new object[] { result };
    }

    /// <summary>
    /// The first of i, j, k, index, index1, ... that no identifier of the member holding the loop is.
    /// </summary>
    private static string IndexName(IForeachStatement foreachStatement)
    {
      IElement scope = foreachStatement.GetContainingTypeMemberDeclaration();
      if (scope == null)
        scope = foreachStatement;
      HashSet used = new HashSet();
      TextRange range = scope.GetTreeTextRange();
      for (ITokenNode token = scope.ToTreeNode().FindTokenAt(range.StartOffset); token != null && token.GetTreeStartOffset() < range.EndOffset; token = token.GetNextToken())
        if (token.GetTokenType() == CSharpTokenType.IDENTIFIER)
          used.Add(token.GetText());
      foreach (string name in ourIndexNames)
        if (!used.Contains(name))
          return name;
      for (int i = 1; ; i++)
        if (!used.Contains("index" + i))
          return "index" + i;
    }

    /// <summary>
    /// The index's name wherever the for statement's header and its first statement (the element's
    /// declaration) write it.
    /// </summary>
    private TextRange[] FindRanges(IForStatement forStatement)
    {
      IBlock body = (IBlock) forStatement.Body;
      string index = forStatement.InitializerDeclarations[0].DeclaredName;
      ArrayList ranges = new ArrayList();
      int end = body.Statements[0].GetTreeTextRange().EndOffset;
      for (ITokenNode token = forStatement.ToTreeNode().FindTokenAt(forStatement.GetTreeStartOffset()); token != null && token.GetTreeStartOffset() < end; token = token.GetNextToken())
        if (token.GetTokenType() == CSharpTokenType.IDENTIFIER && token.GetText() == index)
          ranges.Add(PsiFile.GetDocumentRange(token.GetTreeTextRange()).TextRange);
      return (TextRange[]) ranges.ToArray(typeof (TextRange));
    }
  }
}
