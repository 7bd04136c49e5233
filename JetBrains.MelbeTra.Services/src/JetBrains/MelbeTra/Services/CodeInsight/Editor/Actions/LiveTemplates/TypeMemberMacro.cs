/*
 * Defines the typeMember macro, which takes no parameters and offers as its only lookup item the
 * name of the type member that encloses the expression position. It gives no quick result, so its
 * value comes only through the lookup path, which reads the syntax tree of the editor's document.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TypeMemberMacro : IMacro
	{
	  public TypeMemberMacro()
	  {
	  }

	  #region IMacro Members

		public string Name
		{
			get { return "typeMember"; }
		}

		public string Description
		{
			get { return "Containing type member name"; }
		}

		public string LongDescription
		{
			get { return Resources.ResourcesMessages.GetTypeMemberNameMacroDescription(); }
		}

		public string PlaceholderValue
		{
			get { return "a"; }
		}

		public MacroParameterDescription[] ParameterDescriptions
		{
			get
			{
				MacroParameterDescription[] result = new MacroParameterDescription[0];
				return result;
			}
		}

		public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
		{
			return null;
		}

		public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
		{
			// Any parameter gives null, which matches the empty parameter description list.
			if (parameters.Length != 0)
			{
				return null;
			}

			ISolution solution = context.TemplateResult.Context.Solution;
			// Committing first lets the tree include text the snippet has just inserted.
			PsiManager.GetInstance(solution).CommitAllDocuments();
			IFile file = PsiManager.GetInstance(solution).GetPsiFile(context.TemplateResult.Context.Editor.Document.ProjectItem);
			if (file == null)
				return null;
			IFileNode node = (IFileNode) file.ToTreeNode();
			// Uses the token before the expression offset. A missing file, token or enclosing
			// member gives null. Example: an offset inside method Foo gives the single item "Foo".
			ITokenNode token = node.FindTokenBefore(context.ExpressionOffset);
			if (token == null)
				return null;
			ITypeMemberDeclaration typeMemberDeclaration = token.ToElement().GetContainingTypeMemberDeclaration();
			if (typeMemberDeclaration == null)
				return null;
			IDeclaredElement declaredElement = typeMemberDeclaration.DeclaredElement;

		  return new ILookupItem[] {new TextLookupItem(declaredElement.ShortName)};
		}

		#endregion
	}
}
