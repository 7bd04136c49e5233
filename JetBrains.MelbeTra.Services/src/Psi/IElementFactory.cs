/*
 * Builds new elements; most methods take a format string with a params array of arguments, while
 * the rest take a name, kind values or nothing at all.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IElementFactory
	{
		ITreeNode CreateDummyHolder(ITreeNode node);
		IFile CreateFile(string format, params object[] args);
		IBlock CreateBlock(string format, params object[] args);
		IExpression CreateExpression(string format, params object[] args);
		ITypeMemberDeclaration CreateTypeMemberDeclaration(string format, params object[] args);
		IStatement CreateStatement(string format, params object[] args);
		IBlock CreateEmptyBlock();
		IUsingDirective CreateUsingDirective(string format, params object[] args);
		IReferenceExpression CreateReferenceExpression(string expr);
		IReferenceName CreateReferenceName(string name);
		INamespaceDeclaration CreateNamespaceDeclaration(string name);
		/// <summary>
		/// The parameter, argument and accessor factories are driven by kind values, types and
		/// names rather than by a format string.
		/// </summary>
		IParameterDeclaration CreateParameterDeclaration(ParameterKind kind, bool isParametric, 
			IType type, string name);
		IArgument CreateArgument(ParameterKind kind, IExpression arg);
		IAccessorDeclaration CreateAccessorDeclaration(AccessorKind kind, bool withBody);
		/// <summary>
		/// These results are the values IConstructorDeclaration.SetInitializer accepts.
		/// </summary>
		IConstructorInitializer CreateThisConstructorInitializer();
		IConstructorInitializer CreateBaseConstructorInitializer();
		IConstructorDeclaration CreateConstructorDeclaration();
		IDestructorDeclaration CreateDestructorDeclaration();
	}
}
