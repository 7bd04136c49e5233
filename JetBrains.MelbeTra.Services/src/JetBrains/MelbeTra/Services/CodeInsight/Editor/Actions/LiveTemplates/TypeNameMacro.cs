/*
 * Supplies the "typeName" snippet macro, which takes no arguments and gives the short name of the
 * type that encloses the field's position. The quick result is always null, so the value comes
 * only from the lookup items, built from the committed syntax tree.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TypeNameMacro : IMacro
	{
	  public TypeNameMacro()
	  {
	  }

	  #region IMacro Members

		public string Name
		{
			get { return "typeName"; }
		}

		public string Description
		{
			get { return "Containing type name"; }
		}

		public string LongDescription
		{
			get { return Resources.ResourcesMessages.GetTypeNameMacroDescription(); }
		}

		public string PlaceholderValue
		{
			get { return "a"; }
		}

		public MacroParameterDescription[] ParameterDescriptions
		{
			get
			{
				// An empty description array means snippet validation rejects any use of this
				// macro that passes arguments, because the argument count must match this length.
				MacroParameterDescription[] result = new MacroParameterDescription[0];
				return result;
			}
		}

		/// <summary>
		/// With no quick value, the field is filled only from the lookup items that
		/// EvaluateLookupItems builds.
		/// </summary>
		public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
		{
			return null;
		}

		/// <summary>
		/// Returns null if given any arguments, if there is no file or token, or if the caret is
		/// outside a type.
		/// </summary>
		public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
		{
			if (parameters.Length != 0)
			{
				return null;
			}

			ISolution solution = context.TemplateResult.Context.Solution;
			// Commits documents so the tree reflects the inserted snippet before the lookup.
			PsiManager.GetInstance(solution).CommitAllDocuments();
			IFile file = PsiManager.GetInstance(solution).GetPsiFile(context.TemplateResult.Context.Editor.Document.ProjectItem);
			if (file == null)
				return null;
      IFileNode node = (IFileNode) file.ToTreeNode();
			ITokenNode token = node.FindTokenBefore(context.ExpressionOffset);
			if (token == null)
				return null;
			ITypeDeclaration typeDeclaration = token.ToElement().GetContainingTypeDeclaration();
			if (typeDeclaration == null)
				return null;
			ITypeElement typeElement = typeDeclaration.DeclaredElement;

		  // Exactly one item is returned, so the field offers a single choice: the enclosing
		  // type's short name.
		  return new ILookupItem[] {new TextLookupItem(typeElement.ShortName)};
		}

		#endregion
	}
}
