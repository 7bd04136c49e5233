/*
 * Static helpers that find text ranges and build strings for error highlighting in declarations
 * and expressions. The range helpers read the declaration's tree node and return
 * TextRange.InvalidRange when the wanted token is absent. The string helpers format element kinds,
 * parameter kinds and interface names. The DeclaredElementPresenter fields are configured once in
 * the static constructor and shared by all callers.
 */
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal abstract class ErrorUtil
	{
		public static readonly DeclaredElementPresenter ACCESS_RIGHTS_PRESENTER, CANDIDATE_PRESENTER, PARAMETERS_PRESENTER,
														INDEXER_PRESENTER, MEMBER_PRESENTER, MEMBER_WITH_QUALIFIED_NAME_PRESENTER;

		/// <summary>
		/// Token-type values that the modifier searches compare against each modifier's
		/// GetTokenType().
		/// </summary>
		private const short ABSTRACT_TOKEN = 12;
		private const short INTERNAL_TOKEN = 47;
		private const short OVERRIDE_TOKEN = 57;
		private const short PRIVATE_TOKEN = 59;
		private const short PROTECTED_TOKEN = 60;
		private const short PUBLIC_TOKEN = 61;
		private const short STATIC_TOKEN = 70;

		/// <summary>
		/// The presenters differ only in their flags, for example whether names are short or
		/// qualified, or whether types and parameter names are shown.
		/// </summary>
		static ErrorUtil()
		{
			ACCESS_RIGHTS_PRESENTER = new DeclaredElementPresenter();
			ACCESS_RIGHTS_PRESENTER.ShowAccessRights = true;

			CANDIDATE_PRESENTER = new DeclaredElementPresenter();
			CANDIDATE_PRESENTER.ShowType = TypeStyle.BEFORE;
			CANDIDATE_PRESENTER.ShowParameterTypes = true;
			CANDIDATE_PRESENTER.ShowTypesQualified = true;
			CANDIDATE_PRESENTER.ShowBrackets = true;
			CANDIDATE_PRESENTER.ShowName = NameStyle.SHORT;

			PARAMETERS_PRESENTER = new DeclaredElementPresenter();
			PARAMETERS_PRESENTER.ShowParametersForDelegates = true;
			PARAMETERS_PRESENTER.ShowParameterTypes = true;

			INDEXER_PRESENTER = new DeclaredElementPresenter();
			INDEXER_PRESENTER.ShowName = NameStyle.SHORT;
			INDEXER_PRESENTER.ShowBrackets = true;
			INDEXER_PRESENTER.ShowParameterTypes = true;
			INDEXER_PRESENTER.ShowParameterNames = false;
			INDEXER_PRESENTER.ShowTypesQualified = false;

			MEMBER_PRESENTER = new DeclaredElementPresenter();
			MEMBER_PRESENTER.ShowName = NameStyle.SHORT;
			MEMBER_PRESENTER.ShowBrackets = true;
			MEMBER_PRESENTER.ShowParameterTypes = true;
			MEMBER_PRESENTER.ShowParameterNames = false;
			MEMBER_PRESENTER.ShowTypesQualified = false;
			MEMBER_PRESENTER.ShowType = TypeStyle.BEFORE;

			MEMBER_WITH_QUALIFIED_NAME_PRESENTER = new DeclaredElementPresenter();
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowName = NameStyle.QUALIFIED;
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowBrackets = true;
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowParameterTypes = true;
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowParameterNames = false;
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowTypesQualified = false;
			MEMBER_WITH_QUALIFIED_NAME_PRESENTER.ShowType = TypeStyle.BEFORE;
		}

		/// <summary>
		/// Returns the type usage node for methods, operators, indexers, properties and fields, and
		/// null for any other declaration.
		/// </summary>
		public static ITypeUsageNode TypeUsage(ITypeMemberDeclaration declaration)
		{
			if (declaration is IMethodDeclaration)
				return ((IMethodDeclarationNode)declaration.ToTreeNode()).TypeUsage;
			else if (declaration is IOperatorDeclaration)
				return ((IOperatorDeclarationNode)declaration.ToTreeNode()).TypeUsage;
			else if (declaration is IIndexerDeclaration)
				return ((IIndexerDeclarationNode)declaration.ToTreeNode()).TypeUsage;
			else if (declaration is IPropertyDeclaration)
				return ((IPropertyDeclarationNode)declaration.ToTreeNode()).TypeUsage;
			else if (declaration is IFieldDeclaration)
				return ((IFieldDeclarationNode)declaration.ToTreeNode()).TypeUsage;
			else
				return null;
		}

		/// <summary>
		/// Returns the range of the first modifier whose token type equals STATIC_TOKEN. With no
		/// modifier list or no match it returns InvalidRange. The node must be an
		/// IModifiersOwnerDeclarationNode, or the cast throws.
		/// </summary>
		public static TextRange StaticRange(ITypeMemberDeclaration declaration)
		{
			IModifiersListNode modifiersList = ((IModifiersOwnerDeclarationNode)declaration.ToTreeNode()).ModifiersList;
			if (modifiersList != null)
				foreach(ITokenNode modifier in modifiersList.Modifiers)
				{
					short type = modifier.GetTokenType();
					if (type == STATIC_TOKEN)
						return modifier.GetRange();
				}
			return TextRange.InvalidRange;
		}
		/// <summary>
		/// Same search as StaticRange, matching OVERRIDE_TOKEN.
		/// </summary>
		public static TextRange OverrideRange(ITypeMemberDeclaration declaration)
		{
			IModifiersListNode modifiersList = ((IModifiersOwnerDeclarationNode) declaration.ToTreeNode()).ModifiersList;
			if (modifiersList != null)
				foreach(ITokenNode modifier in modifiersList.Modifiers)
				{
					short type = modifier.GetTokenType();
					if (type == OVERRIDE_TOKEN)
						return modifier.GetRange();
				}
			return TextRange.InvalidRange;
		}

		/// <summary>
		/// Same search as StaticRange, matching ABSTRACT_TOKEN.
		/// </summary>
		public static TextRange AbstractRange(ITypeMemberDeclaration declaration)
		{
			IModifiersListNode modifiersList = ((IModifiersOwnerDeclarationNode) declaration.ToTreeNode()).ModifiersList;
			if (modifiersList != null)
				foreach(ITokenNode modifier in modifiersList.Modifiers)
				{
					short type = modifier.GetTokenType();
					if (type == ABSTRACT_TOKEN)
						return modifier.GetRange();
				}
			return TextRange.InvalidRange;
		}

		/// <summary>
		/// Matches the first of the four access token types. With none present it falls back to a
		/// one-character range at the start of the type usage, so a type starting at offset 40
		/// gives 40..41. Without a type usage it returns InvalidRange.
		/// </summary>
		public static TextRange AccessRightsRange(ITypeMemberDeclaration declaration)
		{
			IModifiersListNode modifiersList = ((IModifiersOwnerDeclarationNode)declaration.ToTreeNode()).ModifiersList;
			if (modifiersList != null)
				foreach(ITokenNode modifier in modifiersList.Modifiers)
				{
					short type = modifier.GetTokenType();
					if (type == PUBLIC_TOKEN || type == PROTECTED_TOKEN  
						|| type == PRIVATE_TOKEN || type == INTERNAL_TOKEN)
						return modifier.GetRange();
				}

			ITypeUsageNode typeUsage = ErrorUtil.TypeUsage(declaration);
			if (typeUsage != null)
			{
				int offset = typeUsage.GetStartOffset();
				return new TextRange(offset, offset+1);
			}
			return TextRange.InvalidRange;
		}

		/// <summary>
		/// Runs from the keyword's start to the end of the base-list node. The name range's start
		/// or end stands in for whichever node is missing, so an unknown declaration kind gives
		/// just its name range.
		/// </summary>
		public static TextRange TypeHeaderRange(IMemberOwnerDeclaration declaration)
		{
			IMemberOwnerDeclarationNode declarationNode = (IMemberOwnerDeclarationNode) declaration.ToTreeNode();
			ITokenNode keywordNode = null;
			ITreeNode extendsList = null;
			if (declarationNode is IClassDeclarationNode)
			{
				keywordNode = ((IClassDeclarationNode)declarationNode).ClassKeyword;
				extendsList = ((IClassDeclarationNode)declarationNode).ExtendsList;
			}
			else if (declarationNode is IInterfaceDeclarationNode)
			{
				keywordNode = ((IInterfaceDeclarationNode)declarationNode).InterfaceKeyword;
				extendsList = ((IInterfaceDeclarationNode)declarationNode).ExtendedInterfaces;
			}
			else if (declarationNode is IStructDeclarationNode)
			{
				keywordNode = ((IStructDeclarationNode)declarationNode).StructKeyword;
				extendsList = ((IStructDeclarationNode) declarationNode).ImplementedInterfacesList;
			}
			else if (declarationNode is IEnumDeclarationNode) {
				keywordNode = ((IEnumDeclarationNode)declarationNode).EnumKeyword;
				extendsList =  ((IEnumDeclarationNode)declarationNode).UnderlyingTypeUsage;
			}

			int startOffset = keywordNode != null ? keywordNode.GetStartOffset() : declarationNode.GetNameRange().StartOffset;
			int endOffset = extendsList != null ? extendsList.GetRange().EndOffset : declarationNode.GetNameRange().EndOffset;
			return new TextRange(startOffset, endOffset);
		}

		/// <summary>
		/// Looks up a message text by a resource key; kinds other than the three listed use the
		/// UNKNOWN key.
		/// </summary>
		public static string ParameterKindToString(ParameterKind kind)
		{
			string msg;
			switch(kind)
			{
				case ParameterKind.OUTPUT:
					msg = "IDS_PARAMETER_KIND_OUT";
					break;
				case ParameterKind.REFERENCE:
					msg = "IDS_PARAMETER_KIND_REF";
					break;
				case ParameterKind.VALUE:
					msg = "IDS_PARAMETER_KIND_VALUE";
					break;
				default:
					msg = "IDS_PARAMETER_KIND_UNKNOWN";
					break;
			}
			return Resources.Messages.GetMessage(msg);
		}

		/// <summary>
		/// Returns the fixed word "symbol" when useType is false; otherwise returns the element's
		/// kind as formatted by KIND_PRESENTER.
		/// </summary>
		public static string ElementType(IDeclaredElementInfo info, bool useType)
		{
			if (!useType)
				return "symbol";
			return DeclaredElementPresenter.KIND_PRESENTER.Format(info);
		}

		/// <summary>
		/// Gives the bracketed argument span for the reference's context: parentheses of an
		/// invocation, brackets of an element access, or parentheses of an object creation or
		/// constructor initializer. An attribute name gets the reference's own range. Missing
		/// delimiters or other contexts give InvalidRange.
		/// </summary>
		public static TextRange RangeByInvocation(IReference reference)
		{
			IElement element = reference.GetElement();
			IInvocationExpression invocation  = InvocationExpressionNavigator.GetByInvokedExpression(element as IExpression);
			if (invocation != null)
			{
				IInvocationExpressionNode invocationNode = (IInvocationExpressionNode)invocation.ToTreeNode();
				if (invocationNode.LPar != null && invocationNode.RPar != null)
					return new TextRange(invocationNode.LPar.GetRange().StartOffset,
						invocationNode.RPar.GetRange().EndOffset);
				else
					return TextRange.InvalidRange;
			} 
			else if (element is IElementAccessExpression)
			{
				IElementAccessExpressionNode node = (IElementAccessExpressionNode)element.ToTreeNode();
				if (node.LBracket != null && node.RBracket != null)
					return new TextRange(node.LBracket.GetRange().StartOffset, node.RBracket.GetRange().EndOffset);
				else
					return TextRange.InvalidRange;

			}
			else
			{
				IObjectCreationExpression objectCreation = ObjectCreationExpressionNavigator.GetByReferenceName(element as IReferenceName);
				if (objectCreation != null)
					return ErrorUtil.RangeByObjectCreation(objectCreation);
				else if (element is IConstructorInitializer)
				{
					IConstructorInitializerNode node = (IConstructorInitializerNode)element.ToTreeNode();
					if (node.LPar != null && node.RPar != null)
						return new TextRange(node.LPar.GetRange().StartOffset, node.RPar.GetRange().EndOffset);
					else
						return TextRange.InvalidRange;
				}
				IAttribute attribute = AttributeNavigator.GetByName(element as IReferenceName);
				if (attribute != null)
					return reference.GetRange();

				else
					return TextRange.InvalidRange;
			}
		}

		/// <summary>
		/// From the opening parenthesis's start to the closing one's end, or InvalidRange if either
		/// is missing.
		/// </summary>
		private static TextRange RangeByObjectCreation(IObjectCreationExpression objectCreation)
		{
			IObjectCreationExpressionNode node = (IObjectCreationExpressionNode)objectCreation.ToTreeNode();
			if (node.LPar != null && node.RPar != null)
				return new TextRange(node.LPar.GetRange().StartOffset, node.RPar.GetRange().EndOffset);
			else
				return TextRange.InvalidRange;
		}
		
		/// <summary>
		/// Extends the name range through the closing parenthesis or bracket. A name starting at 10
		/// with RPar at 25 gives 10..26. Declarations with no such token, or where it is null, get
		/// just the name range.
		/// </summary>
		public static TextRange InvocableDeclarationRange(ITypeMemberDeclaration declaration)
		{
			ITreeNode node = declaration.ToTreeNode();
			TextRange nameRange = ((ITypeMemberDeclarationNode)node).GetNameRange();
			ITokenNode endMarkNode = null;
			if (declaration is IMethodDeclaration)
				endMarkNode = ((IMethodDeclarationNode)node).RPar;
			if (declaration is IConstructorDeclaration)
				endMarkNode = ((IConstructorDeclarationNode)node).RPar;
			if (declaration is IDestructorDeclaration)
				endMarkNode = ((IDestructorDeclarationNode)node).RPar;
			if (declaration is IOperatorDeclaration)
				endMarkNode = ((IOperatorDeclarationNode)node).RPar;
			if (declaration is IIndexerDeclaration)
				endMarkNode = ((IIndexerDeclarationNode)node).RBracket;
			if (endMarkNode == null)
				return nameRange;
			else
				return new TextRange(nameRange.StartOffset, endMarkNode.GetStartOffset()+1);
		}

		/// <summary>
		/// Quotes and comma-joins short names, so two interfaces give "'IA', 'IB'"; an empty array
		/// gives an empty string.
		/// </summary>
		public static string InterfaceList(IInterface[] interfaces)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < interfaces.Length; i++)
			{
				if (i > 0)
					builder.Append(", ");
				builder.Append("'");
				builder.Append(interfaces[i].ShortName);
				builder.Append("'");
			}
			return builder.ToString();
		}

	}
}
