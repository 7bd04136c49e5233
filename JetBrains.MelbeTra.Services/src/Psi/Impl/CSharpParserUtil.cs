/*
 * Builds single syntax-tree nodes from C# text by wrapping the text in a small declaration,
 * parsing it as a member declaration and taking the part that holds the text. A node is kept only
 * when its text equals the input exactly, so text the parser reads partly or differently gives
 * null. When a manager is given, kept nodes are hung under a new DummyHolder. The IType overloads
 * go through the string forms using the type's PresentableName, and when a context is given they
 * bind the qualifying name to the type's element.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl
{
	public sealed class CSharpParserUtil
	{
		private static readonly LanguageType ourLanguageType = LanguageType.CSHARP;

		private CSharpParserUtil()
		{
		}

		/// <summary>
		/// With a null manager the node is left as parsed; otherwise its element becomes a child of
		/// a new DummyHolder for that manager. In both cases the same node is returned, never the
		/// holder.
		/// </summary>
		private static ITreeNode CreateDummyHolder(ITreeNode node, PsiManager manager)
		{
			if (manager != null)
			{
				DummyHolder holder = new DummyHolder(manager);
				holder.AppendNewChild((TreeElement) node.ToElement());
			}

			return node;
		}

		private static IParser CreateParser(string text)
		{
			// Each call gets a fresh caching lexer and parser from the C# service, so no parser
			// state carries over between calls.
			LanguageService languageService = LanguageService.GetLanguageService(ourLanguageType);
			CachingLexer lexer = languageService.CreateCachingLexer(text.ToCharArray());
			return languageService.CreateParser(lexer);
		}

		public static IReferenceNameNode NamespaceOrTypeName(string qname, PsiManager manager)
		{
			if (qname == null)
			{
				return null;
			}

			// For qname "System.Text" the parsed text is "void System.Text._();", an explicit
			// interface method whose qualification before "._" is the name wanted.
			IParser parser = CreateParser("void " + qname + "._();");

			ITreeNode treeNode = parser.ParseMemberDeclaration();
			IMethodDeclarationNode methodDeclarationNode = treeNode as IMethodDeclarationNode;
			if (methodDeclarationNode == null)
			{
				return null;
			}

			IOwnerQualificationNode ownerQualificationNode = methodDeclarationNode.InterfaceQualification;
			if (ownerQualificationNode == null)
			{
				return null;
			}

			IReferenceNameNode referenceNameNode = ownerQualificationNode.Qualifier;
			// Rejects input the parser did not take whole as that name: if extra tokens changed
			// the parse, the qualifier's text differs from qname and the result is null.
			if (referenceNameNode == null || referenceNameNode.GetText() != qname)
			{
				return null;
			}

			return (IReferenceNameNode) CreateDummyHolder(referenceNameNode, manager);
		}

		/// <summary>
		/// The "Qualifier." before the name of an explicit interface member, holding the qualifier
		/// node given.
		/// </summary>
		public static IOwnerQualificationNode OwnerQualification(IReferenceNameNode qualifier, PsiManager manager)
		{
			// The qualifier's text is parsed only to get a qualification of the same shape; the
			// given node replaces the parsed qualifier further down.
			IMethodDeclarationNode methodDeclarationNode = CreateParser("void " + qualifier.GetText() + "._();").ParseMemberDeclaration() as IMethodDeclarationNode;
			if (methodDeclarationNode == null || methodDeclarationNode.InterfaceQualification == null)
				return null;
			// Held by the manager first: the qualifier is set through a change of the tree.
			IOwnerQualificationNode ownerQualificationNode = ((IMethodDeclarationNode) CreateDummyHolder(methodDeclarationNode, manager)).InterfaceQualification;
			ownerQualificationNode.SetQualifier(qualifier);
			return ownerQualificationNode;
		}

		public static IDeclaredTypeUsageNode DeclaredTypeUsage(string declaredTypeUsage, PsiManager manager)
		{
			if (declaredTypeUsage == null)
			{
				return null;
			}

			// For "IList" the parsed text is "class A : IList {}", and the wanted node is the
			// first inherited type usage.
			IParser parser = CreateParser("class A : " + declaredTypeUsage + " {}");

			ITreeNode treeNode = parser.ParseMemberDeclaration();
			IClassDeclarationNode classDeclarationNode = treeNode as IClassDeclarationNode;
			if (classDeclarationNode == null)
			{
				return null;
			}

			IDeclaredTypeUsageNode[] declaredTypeUsageNodes = classDeclarationNode.InheritedTypeUsages;
			// An empty base list means the text produced no type usage.
			if (declaredTypeUsageNodes.Length == 0)
			{
				return null;
			}

			IDeclaredTypeUsageNode declaredTypeUsageNode = declaredTypeUsageNodes[0];
			// Only the first entry is compared, so a list such as "A, B" yields "A", fails the
			// text check and gives null.
			if (declaredTypeUsageNode == null || declaredTypeUsageNode.GetText() != declaredTypeUsage)
			{
				return null;
			}

			return (IDeclaredTypeUsageNode) CreateDummyHolder(declaredTypeUsageNode, manager);
		}


		public static ITypeUsageNode TypeUsage(string typeUsage, PsiManager manager)
		{
			if (typeUsage == null)
			{
				return null;
			}

			// For "int[]" the parsed text is "delegate int[] d_();", and the delegate's return
			// type usage is the wanted node.
			IParser parser = CreateParser("delegate " + typeUsage + " d_();");

			ITreeNode treeNode = parser.ParseMemberDeclaration();
			IDelegateDeclarationNode delegateDeclarationNode = treeNode as IDelegateDeclarationNode;
			if (delegateDeclarationNode == null)
			{
				return null;
			}

			ITypeUsageNode typeUsageNode = delegateDeclarationNode.TypeUsage;
			if (typeUsageNode == null || typeUsageNode.GetText() != typeUsage)
			{
				return null;
			}

			return (ITypeUsageNode) CreateDummyHolder(typeUsageNode, manager);
		}

		public static ITypeUsageNode TypeUsage(IType type, ITreeNode context)
		{
			// These kinds are turned away before any parsing is done.
			if (type is IMethodType || type is NullType || type is UnknownType)
			{
				return null;
			}

			// The node is built from the type's presentable text, so it names whatever that text
			// resolves to unless it is bound below.
			ITypeUsageNode result = TypeUsage(type.PresentableName, type.GetManager());
			if (result == null)
			{
				return null;
			}

			// Parsing has already succeeded at this point, yet a scalar type that is not a
			// declared type still gives null.
			IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
            if (declaredType == null) 
            {
                return null;
            }

            // Binding needs both a qualified name and a context; an unqualified result or a null
            // context comes back unbound. The resolve context is set first, then the reference is
            // bound to the type element, and a type without an element stays unbound.
            if (result.Qualification != null && context != null) 
            {
                result.SetResolveContextForDummyContainer(context);
                ITypeElement typeElement = declaredType.GetTypeElement();
                if (typeElement != null)
                {
                    ((IReferenceName) result.Qualification.ToElement()).Reference.BindTo(typeElement);
                }
            }

			return result;
		}

		public static IDeclaredTypeUsageNode DeclaredTypeUsage(IDeclaredType type, ITreeNode context)
		{
			// Follows the same path as the IType overload but skips the kind and scalar-type
			// checks.
			IDeclaredTypeUsageNode result = DeclaredTypeUsage(type.PresentableName, type.GetManager());
			if (result == null)
			{
				return null;
			}

            if (result.Qualification != null && context != null) 
            {
                result.SetResolveContextForDummyContainer(context);
                ITypeElement typeElement = type.GetTypeElement();
                if (typeElement != null)
                {
                    ((IReferenceName) result.Qualification.ToElement()).Reference.BindTo(typeElement);
                }
            }

			return result;
		}
	}
}
