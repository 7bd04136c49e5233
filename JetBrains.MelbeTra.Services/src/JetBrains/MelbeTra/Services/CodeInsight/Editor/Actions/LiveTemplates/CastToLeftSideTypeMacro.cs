/*
 * Live-template macro that suggests a cast to the type expected at the template position. It
 * commits all documents and finds the last token before the offset that is not whitespace. It then
 * walks that token's ancestors up to the root, taking the target type of each assignment or the
 * declared type of each local variable declaration it passes. The last match, the outermost one,
 * is offered as a single parenthesised type name.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  /// <summary>
  /// Represents a macro which tries to cast the result (which is set in the last method called in the right side from which it's called 
  /// to the type of a left side.
  /// </summary>
  public class CastToLeftSideTypeMacro : IMacro
  {
    public CastToLeftSideTypeMacro()
    {
    }

    public string Name
    {
      get
      {
        return "castToLeftSideType";
      }
    }

    public string Description
    {
      get
      {
        return "Cast to the required type (if the cast is necessary)";
      }
    }

    public string LongDescription
    {
      get
      {
        return Resources.ResourcesMessages.GetCastToLeftSideMacroDescription();
      }
    }

    public string PlaceholderValue
    {
      get
      {
        return "(a)";
      }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        MacroParameterDescription[] parameterDescriptions = new MacroParameterDescription[0];
        return parameterDescriptions;
      }
    }

    /// <summary>
    /// No quick result is given; the cast text comes only from the lookup.
    /// </summary>
    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return null;
    }

    public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      // The macro declares no parameters, so any parameter makes it return null.
      if (parameters.Length != 0)
      {
        return null;
      }

      ISolution solution = context.TemplateResult.Context.Solution;
      PsiManager.GetInstance(solution).CommitAllDocuments();
      IFile psiFile = PsiManager.GetInstance(solution).GetPsiFile(context.TemplateResult.Context.Editor.Document.ProjectItem);
      if (psiFile == null)
      {
        return null;
      }

      IFileNode fileNode = (IFileNode) psiFile.ToTreeNode();

      ITokenNode tokenBefore = fileNode.FindTokenBefore(context.ExpressionOffset);
      // Whitespace and newline tokens are skipped so the walk starts from the last meaningful
      // token, such as an assignment operator.
      while (tokenBefore != null && (tokenBefore.GetTokenType() == Lexing.CSharpTokenType.WHITE_SPACE || tokenBefore.GetTokenType() == Lexing.CSharpTokenType.NEW_LINE))
        tokenBefore = tokenBefore.GetPrevToken();
      
      ITreeNode treeNode = tokenBefore;
      IType type = null;
      // Later matches overwrite earlier ones, so the outermost target wins. In x = (y = Foo()),
      // starting inside the inner assignment gives y's type first, then x's type.
      while (treeNode != null)
      {
        IAssignmentExpressionNode assignmentExpression = treeNode as IAssignmentExpressionNode;
        if (assignmentExpression != null)
        {
          IAssignmentExpression expression = (IAssignmentExpression) assignmentExpression.ToElement();
          type = expression.Dest.Type();
        }

        ILocalVariableDeclarationNode declarationNode = treeNode as ILocalVariableDeclarationNode;
        if (declarationNode != null)
        {
          // The type comes from the declaration's written type usage, not from the initializer.
          type = TypeFactory.CreateType (declarationNode.TypeUsage);
        }
        treeNode = treeNode.Parent;
      }

      if (type != null)
      {
        ILookupItem[] items = new ILookupItem[1];
        // The type's presentable name is wrapped in parentheses to form the cast text.
        items[0] = new TextLookupItem(string.Format("({0})", type.PresentableName));
        return items;
      }

      // Null is returned when no enclosing assignment or local declaration is found.
      return null;
    }
  }
}
