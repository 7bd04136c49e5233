/*
 * Provides static helpers for name resolution over the program tree. They find enclosing elements
 * across dummy-holder contexts, build symbol tables from type members, namespaces and using
 * directives, resolve unary and binary operators (pointer arithmetic included), and cache
 * reference resolution. Operator and reference resolution get candidate tables through
 * GetSymbolTable, narrow them with chains of symbol filters, and read the answer with
 * GetResolveResult. ResolveWithCache checks a faked target stored on the reference, then the two
 * resolve caches held by the manager, and only then calls the reference's own uncached resolve,
 * with a per-thread set guarding against re-entry. SetFakedResolveTo stores that faked target and
 * invalidates a cache.
 */
using System;
using System.Collections;
using System.Threading;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.TextManager.Interop;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Special;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class ResolveUtil
	{
		/// <summary>
		/// Only a dummy holder yields a node here, its Context. Any other node yields null, which
		/// GetContainingElement takes as the signal to fall back to the ordinary parent.
		/// </summary>
		public static ITreeNode GetResolveContext(ITreeNode element)
		{
			IDummyHolder dummyHolder = element as IDummyHolder;
			if (dummyHolder == null)
				return null;
			return dummyHolder.Context;
		}

		/// <summary>
		/// Walks upward from element, testing element itself first, and returns the first node
		/// whose element is an instance of type, or null. A dummy holder is left through its
		/// Context rather than its parent, so the walk can climb out of a detached fragment into
		/// the tree it belongs to.
		/// </summary>
		public static IElement GetContainingElement(IElement element, Type type)
		{
			// For IFile only tree roots are tested. A file root is returned. A dummy-holder root
			// continues from its Context. Any other root, or a holder whose Context is null, ends
			// the search with null.
			if (type.Equals(typeof(IFile)))
			{
				TreeElement treeElement = (TreeElement) element.ToTreeNode();
	
				do
				{
					while (treeElement.parent != null)
						treeElement = treeElement.parent;

					IFile file = treeElement as IFile;
					if (file != null)
						return file;
					IDummyHolder dummyHolder = treeElement as IDummyHolder;
					if (dummyHolder == null)
						return null;
					// The holder's Context is cast to TreeElement, so the walk assumes contexts
					// are tree elements. A null Context ends the loop.
					treeElement = (TreeElement) dummyHolder.Context;
				}
				while (treeElement != null);
				return null;
			}
			else
			{
				ITreeNode currElement = element.ToTreeNode();
				while (currElement != null)
				{
					if (type.IsInstanceOfType(currElement.ToElement()))
						return currElement.ToElement();

					ITreeNode context = GetResolveContext(currElement);
					// A null context from GetResolveContext means the node is not a dummy holder,
					// so the ordinary Parent is used.
					currElement = context ?? currElement.Parent;
				}
				return null;
			}
		}

		/// <summary>
		/// Every parameter is added with the function as its scope. The cast requires the function
		/// to implement IScope, or it throws InvalidCastException.
		/// </summary>
		internal static void AddDeclarations(IWritableSymbolTable table, IFunction function, int level)
		{
			foreach (IDeclaredElement param in function.Parameters)
				table.AddSymbol(param, (IScope) function, level);
		}

		/// <summary>
		/// Interfaces and enums contribute every member except constructors. Other types contribute
		/// class members except constructors and except members whose first declaration names them
		/// differently from their short name. Both loops walk the member arrays from the last index
		/// down to the first.
		/// </summary>
		public static void AddDeclarations(IWritableSymbolTable table, ITypeElement typeElement, IScope scope, int level)
		{
			if (typeElement is IInterface || typeElement is IEnum)
			{
				IDeclaredElement[] elements = MiscUtil.GetAllMembers(typeElement);
				for (int i = elements.Length-1; i >= 0; i--)
				{
					IDeclaredElement declaredElement = elements[i];
					if (declaredElement is IConstructor)
						continue;
					table.AddSymbol(declaredElement, scope, level);
				}
				return;
			}

			ITypeMember[] classMembers = MiscUtil.GetAllClassMembers(typeElement);
			for (int i = classMembers.Length-1; i >= 0; i--)
			{
				ITypeMember typeMember = classMembers[i];
				if (typeMember is IConstructor)
					continue;

				IDeclaration[] decls = typeMember.GetDeclarations();
				// A member with no declarations at all is kept. Only a declared name that differs
				// from ShortName excludes it.
				if (decls.Length > 0 && decls[0].DeclaredName != typeMember.ShortName)
					continue; // cannot be referenced so

				table.AddSymbol(typeMember, scope, level);
			}
		}

		/// <summary>
		/// The table is built with a null scope and level 0.
		/// </summary>
		public static ISymbolTable CreateSymbolTableByTypeElement(ITypeElement element)
		{
			IWritableSymbolTable result = new SymbolTable();
			AddDeclarations(result, element, null, 0);
			return result;
		}

		/// <summary>
		/// Never returns null. An array type is replaced by the predefined Array type before
		/// lookup. A declared type whose element owns a table returns that table. Pointers, other
		/// types and non-owning elements get the shared empty table.
		/// </summary>
		internal static ISymbolTable GetSymbolTable(IType type)
		{
			if (type is IArrayType)
				type = Predefined.GetInstance(type.GetManager().Solution).Type.Array;
			if (type is IDeclaredType)
			{
				ISymbolTableOwner table = ((IDeclaredType) type).GetTypeElement() as ISymbolTableOwner;
				if (table != null)
					return table.GetSymbolTable();
			}
			return EmptySymbolTable.INSTANCE;
		}

		/// <summary>
		/// The declarations cache depends on the module kind: project scope (with the true flag)
		/// for a project, library scope for an assembly. Any other kind fails the assertion and
		/// leaves declCache null for the GetNestedElements call. Each nested element is added at
		/// level 1 with a null scope.
		/// </summary>
		internal static ISymbolTable CreateSymbolTableByNamespace(INamespace nspace, IModule project)
		{
			IWritableSymbolTable symbolTable = new SymbolTable();
			PsiManager psiManager = nspace.GetManager();
			IDeclarationsCache declCache = null;
			if (project is IProject)
				declCache = psiManager.GetDeclarationsCache(DeclarationsCacheScope.ProjectScope((IProject) project, true));
			else if (project is IAssembly)
				declCache = psiManager.GetDeclarationsCache(DeclarationsCacheScope.LibraryScope((IAssembly) project));
			else
				Logger.Assert(false);
			foreach (IDeclaredElementInfo item in nspace.GetNestedElements(declCache))
				symbolTable.AddSymbol(item, null, 1);
			return symbolTable;
		}

		/// <summary>
		/// A null element gives null. A table owner returns its own table. Anything else is looked
		/// up through the type that GetType computes for it, for example a variable's declared
		/// type.
		/// </summary>
		internal static ISymbolTable GetSymbolTable(IDeclaredElement element)
		{
			if (element == null)
				return null;
			if (element is ISymbolTableOwner)
				return ((ISymbolTableOwner) element).GetSymbolTable();

			return GetSymbolTable(GetType(element));
		}

		/// <summary>
		/// A null namespace gives null, but a null module gives the empty table. Otherwise the
		/// table comes from the namespace's part for that module, or null when there is no such
		/// part.
		/// </summary>
		internal static ISymbolTable GetSymbolTableByNamespace(INamespace element, IModule project)
		{
			if (element == null)
				return null;
			if (project == null)
				return EmptySymbolTable.INSTANCE;

			NamespacePart part = NamespacePart.GetInstance(project, element);
			if (part != null)
				return part.GetSymbolTable();
			return null;
		}

		internal static string ReferenceName(string identifierName)
		{
			if (identifierName != null)
				if (identifierName.Length > 0)
					if (identifierName[0] == '@')
						return identifierName.Substring(1);
			return identifierName;
		}

		/// <summary>
		/// Tries the following in order, returning the first success: pointer rules when either
		/// operand type is a pointer (left checked first), the predefined operator cache,
		/// user-defined operators from both operand types, and finally the predefined operator
		/// table, retried with the value-type table. A null operand or any failure gives
		/// ResolveResult.EMPTY.
		/// </summary>
		internal static IResolveResult ResolveBinaryOperator(IReference reference, IExpression leftOperand, IExpression rightOperand)
		{
			if (leftOperand == null || rightOperand == null)
				return ResolveResult.EMPTY;

			string name = reference.GetName();
			ISolution solution = reference.GetElement().GetManager().Solution;
			PredefinedOperator operatorCache = Predefined.GetInstance(solution).Operator;
			PredefinedType typeCache = Predefined.GetInstance(solution).Type;

			IType leftType = leftOperand.Type();
			IType rightType = rightOperand.Type();
			if (leftType is IPointerType)
			{
				if (name == "+" || name == "-")
				{
					// With equal pointer types only "-" resolves, to a long-valued difference. "+"
					// returns EMPTY at once, and the comparison check below is skipped. Other
					// names fall through to the comparisons.
					if (leftType.Equals(rightType))
					{
						// p1-p2
						if (name == "-")
							return new ResolveResult(
								new BinaryPointerOperator(name, typeCache.Long, leftType, leftType),
								ResolveErrorType.OK);

						return ResolveResult.EMPTY;
					}
					else
					{
						// p+x
						IType operandType = typeCache.Unknown;
						// The offset type is the first of int, uint, long or ulong that the right
						// operand is assignable to, so anything convertible to int binds as int.
						// "-" with differing types uses this branch too.
						if (rightOperand.IsAssignableTo(typeCache.Int))
							operandType = typeCache.Int;
						else if (rightOperand.IsAssignableTo(typeCache.Uint))
							operandType = typeCache.Uint;
						else if (rightOperand.IsAssignableTo(typeCache.Long))
							operandType = typeCache.Long;
						else if (rightOperand.IsAssignableTo(typeCache.Ulong))
							operandType = typeCache.Ulong;

						// If no integral type fits, for example with two different pointer types,
						// control falls through to the comparison check instead of failing here.
						if (!operandType.Equals(typeCache.Unknown))
							return new ResolveResult(
								new BinaryPointerOperator(name, leftType, leftType, operandType),
								ResolveErrorType.OK);
					}
				}
				// Comparisons bind both parameters as void* with a bool result, and they need the
				// right operand to be convertible to void*. Every other case with a pointer on the
				// left ends in EMPTY without trying user-defined operators.
				if (rightOperand.IsAssignableTo(typeCache.VoidPointer))
				{
					if (name == "==" || name == "!=" || name == ">" || name == ">=" || name == "<" || name == "<=")
						return new ResolveResult(new BinaryPointerOperator(name, typeCache.Bool, typeCache.VoidPointer, typeCache.VoidPointer),
							ResolveErrorType.OK);
				}
				return ResolveResult.EMPTY;
			}
			else if (rightType is IPointerType)
			{
				// With the pointer only on the right, just "+" is offered for arithmetic. The
				// parameter order of integral then pointer mirrors the expression, and the result
				// type is the pointer type.
				if (name == "+")
				{
					// x+p
					IType operandType = typeCache.Unknown;
					if (leftOperand.IsAssignableTo(typeCache.Int))
						operandType = typeCache.Int;
					else if (leftOperand.IsAssignableTo(typeCache.Uint))
						operandType = typeCache.Uint;
					else if (leftOperand.IsAssignableTo(typeCache.Long))
						operandType = typeCache.Long;
					else if (leftOperand.IsAssignableTo(typeCache.Ulong))
						operandType = typeCache.Ulong;

					if (!operandType.Equals(typeCache.Unknown))
						return new ResolveResult(
							new BinaryPointerOperator(name, rightType, operandType, rightType),
							ResolveErrorType.OK);
				}
				if (leftOperand.IsAssignableTo(typeCache.VoidPointer))
				{
					if (name == "==" || name == "!=" || name == ">" || name == ">=" || name == "<" || name == "<=")
						return new ResolveResult(
							new BinaryPointerOperator(name, typeCache.Bool, typeCache.VoidPointer, typeCache.VoidPointer),
							ResolveErrorType.OK);
				}
				return ResolveResult.EMPTY;
			}

			// check predefined binary operators
			IDeclaredElement operatorElement = operatorCache.GetBinaryOperator(name, leftOperand, rightOperand);
			// A hit in the predefined operator cache wins before any user-defined lookup.
			if (operatorElement != null)
				return new ResolveResult(operatorElement, ResolveErrorType.OK);

			// Unable to find predefined operator
			ISymbolTable leftTable = GetSymbolTable(leftType);
			ISymbolTable rightTable = GetSymbolTable(rightType);

			// Filtering is skipped when neither operand type has a member of this name. Each side
			// is narrowed by binary-operator, operand-side and assignability filters. Overridden
			// members are dropped only while the name stays ambiguous.
			if (!leftTable.IsEmpty(name) || !rightTable.IsEmpty(name))
			{
				leftTable = leftTable.Filter(IsBinaryOperatorFilter.INSTANCE);
				leftTable = leftTable.Filter(LeftOperandTypeFilter.INSTANCE);
				leftTable = leftTable.Filter(new OperandTypesAssignableFilter(leftOperand, rightOperand));

				if (leftTable.HasAmbiguity(name))
					leftTable = leftTable.Filter(OverriddenFilter.INSTANCE);

				rightTable = rightTable.Filter(IsBinaryOperatorFilter.INSTANCE);
				rightTable = rightTable.Filter(RightOperandTypeFilter.INSTANCE);
				rightTable = rightTable.Filter(new OperandTypesAssignableFilter(leftOperand, rightOperand));

				if (rightTable.HasAmbiguity(name))
					rightTable = rightTable.Filter(OverriddenFilter.INSTANCE);

				ISymbolTable symbolTable = new MergedTable(leftTable, rightTable);
				// Only eliminate "worse" by signature.
				if (symbolTable.HasAmbiguity(name))
					symbolTable = symbolTable.Filter(new BestFunctionMemberFilter(leftOperand, rightOperand));

				IResolveResult result = symbolTable.GetResolveResult(name);
				// Only a non-null declared element is returned. Otherwise resolution falls through
				// to the predefined table, even when user-defined candidates existed.
				if (result.DeclaredElement != null)
					return result;
			}

			// True only when both operand types are declared value types. This picks which
			// predefined operator table is searched first.
			bool bothValueOperands = (leftType is IDeclaredType) && (rightType is IDeclaredType) &&
				((IDeclaredType) leftType).IsValueType() && ((IDeclaredType) rightType).IsValueType();

			ISymbolTable opTable = operatorCache.BinaryOperatorTable(bothValueOperands);
			opTable = opTable.Filter(new OperandTypesAssignableFilter(leftOperand, rightOperand));
			if (opTable.HasAmbiguity(name))
				opTable = opTable.Filter(new BestFunctionMemberFilter(leftOperand, rightOperand));

			IResolveResult opResult = opTable.GetResolveResult(name);

			// Try to find nullable operators
			if ((!bothValueOperands) && (opResult.ErrorType != ResolveErrorType.OK))
			{
				opTable = operatorCache.BinaryOperatorTable(true);
				opTable = opTable.Filter(new OperandTypesAssignableFilter(leftOperand, rightOperand));
				if (opTable.HasAmbiguity(name))
					opTable = opTable.Filter(new BestFunctionMemberFilter(leftOperand, rightOperand));
				opResult = opTable.GetResolveResult(name);
			}

			// Any result that is not OK, ambiguity included, collapses to EMPTY, so callers see
			// either a clean hit or nothing.
			if (opResult.ErrorType != ResolveErrorType.OK)
				return ResolveResult.EMPTY;

			return opResult;
		}

		/// <summary>
		/// Tries the predefined operator for the exact operand type, then user-defined unary
		/// operators from the operand type's table, then the predefined unary table filtered by
		/// assignability and best overload. A pointer operand stops after the first step.
		/// </summary>
		internal static IResolveResult ResolveUnaryOperator(IReference reference, IExpression operand)
		{
			if (operand == null)
				return ResolveResult.EMPTY;

			string name = reference.GetName();
			IType operandType = operand.Type();
			ISolution solution = reference.GetElement().GetManager().Solution;
			PredefinedOperator operatorCache = Predefined.GetInstance(solution).Operator;

			ISignOperator unaryOperator = operatorCache.GetUnaryOperator(name, operandType);
			if (unaryOperator != null)
				return new ResolveResult(unaryOperator, ResolveErrorType.OK);

			// Unary operators can't be overloaded for pointer types.
			if (operandType is IPointerType)
				return ResolveResult.EMPTY;

			ISymbolTable table = GetSymbolTable(operandType);
			table = table.Filter(IsUnaryOperatorFilter.INSTANCE);
			if (table.HasAmbiguity(name))
				table = table.Filter(OverriddenFilter.INSTANCE);

			// When user-defined candidates exist, their result is final: a failed result returns
			// EMPTY without trying the predefined table.
			if (!table.IsEmpty(name))
			{
				IResolveResult result = table.GetResolveResult(name);
				if (result.ErrorType != ResolveErrorType.OK)
					return ResolveResult.EMPTY;
				return result;
			}

			ISymbolTable opTable = operatorCache.UnaryOperatorTable();
			opTable = opTable.Filter(new OperandTypeAssignableFilter(operand));
			if (opTable.HasAmbiguity(name))
				opTable = opTable.Filter(new BestFunctionMemberFilter(operand));

			IResolveResult opResult = opTable.GetResolveResult(name);
			if (opResult.ErrorType != ResolveErrorType.OK)
				return ResolveResult.EMPTY;

			return opResult;
		}

		/// <summary>
		/// User-data key holding the element a reference is forced to resolve to. ResolveWithCache
		/// reads it before any cache.
		/// </summary>
		private static Key ourFakeResolveKey = new Key("ResolveUtil.FakeResolve");

		/// <summary>
		/// The reference must implement IUserDataHolder, as the assertion enforces. After storing,
		/// the cache obtained with ResolveCache(false) is invalidated, so results cached there
		/// before the faked target existed are not reused.
		/// </summary>
		internal static void SetFakedResolveTo(IReference reference, IDeclaredElement element)
		{
			IUserDataHolder userData = reference as IUserDataHolder;
			Logger.Assert(userData != null);
			userData.PutData(ourFakeResolveKey, element);

			InvalidateChemicalTreeCache(reference.GetElement().GetManager());
		}

		internal static void InvalidateChemicalTreeCache(PsiManager manager)
		{
			((PsiManagerImpl) manager).ResolveCache(false).Invalidate(null, PsiChangedElementType.TEMPORARY_CHANGE);
		}

		/// <summary>
		/// Maps each Thread to the set of references it is currently resolving. It is shared by all
		/// threads through this static field.
		/// </summary>
		private static Hashtable ourResolveInProgressHashtable = new Hashtable();

		internal static IDeclaredElement ResolveWithCache(IInternalReference reference)
		{
			IUserDataHolder userData = reference as IUserDataHolder;
			if (userData != null)
			{
				IDeclaredElement fakeResolve = userData.GetData(ourFakeResolveKey) as IDeclaredElement;
				if (fakeResolve != null)
				{
					// A faked target is expected only on references inside a dummy holder, and the
					// assertion checks that.
					Logger.Assert(reference.GetElement().GetContainingElement(typeof(IDummyHolder), true) != null);
					return fakeResolve;
				}
			}

			PsiManager psiManager = reference.GetElement().GetManager();
			if (psiManager == null)
			{
				Logger.LogError("Resolve for invalid reference!");
				return null;
			}

			// Both caches are read, true then false, and the first non-null entry wins. A stored
			// null reads the same as a miss, so a reference that resolved to nothing goes through
			// ResolveWithoutCache again on every call.
			ResolveCache resolveCache = ((PsiManagerImpl) psiManager).ResolveCache(true);
			object result = resolveCache[reference];
			if (result != null)
				return result as IDeclaredElement;

			resolveCache = ((PsiManagerImpl) psiManager).ResolveCache(false);
			result = resolveCache[reference];
			if (result != null)
				return result as IDeclaredElement;

			// The result is written to the cache selected by whether the reference's element is
			// physical.
			resolveCache = ((PsiManagerImpl) psiManager).ResolveCache(reference.GetElement().IsPhysical());
			IResolveResult resolveResult = ResolveResult.EMPTY;
			// Stays true unless this call re-entered a resolve of the same reference. Example: A's
			// resolve leads back to A, so the inner call finds A in the set, returns null with
			// EMPTY's error type and leaves the entry for the outer call to remove in its finally.
			bool hashSetSet = true;
			Thread currentThread = Thread.CurrentThread;
			try
			{
				HashSet set = (HashSet) ourResolveInProgressHashtable[currentThread];
				if (set == null)
				{
					set = new HashSet();
					ourResolveInProgressHashtable[currentThread] = set;
				}
				if (!set.Contains(reference))
				{
					set.Add(reference);
					resolveResult = reference.ResolveWithoutCache();
				}
				else // to prevent resolve infinite loops
					hashSetSet = false;
			}
			finally
			{
				// If ResolveWithoutCache throws, the entry is still removed here, and the
				// exception propagates before anything is cached.
				if (hashSetSet)
				{
					HashSet set = (HashSet) ourResolveInProgressHashtable[currentThread];
					set.Remove(reference);
				}
			}

			// The error type is recorded on the reference even for a re-entered resolve.
			reference.SetResolveError(resolveResult.ErrorType);
			resolveCache[reference] = resolveResult.DeclaredElement;
			return resolveResult.DeclaredElement;
		}

		internal static ISymbolTable GetSymbolTableByReference(IQualifiableReference reference, bool forReferenceNameOnly)
		{
			// A qualified reference is looked up in its qualifier's table. An unqualified one uses
			// a resolver positioned at the reference's element.
			if (reference.IsQualified())
				return reference.GetQualifier().GetSymbolTable();

			IElement element = reference.GetElement();
			OneReferenceResolver resolver;
			// When forReferenceNameOnly is true the resolver is restricted to the reference's
			// name, or to all its names if it has several. Otherwise it is unrestricted.
			if (!forReferenceNameOnly)
				resolver = new OneReferenceResolver(element);
			else if (reference.HasMultipleNames)
				resolver = new OneReferenceResolver(element, reference.GetAllNames());
			else
				resolver = new OneReferenceResolver(element, reference.GetName());

			return resolver.GetSymbolTable();
		}

		internal static IResolveResult ResolveQualifiableReference(IQualifiableReference reference, IAccessContext context)
		{
			ISymbolTable table = GetSymbolTableByReference(reference, true);
			// The table is adapted by the reference unless it is a MultiNameSymbolTable. A null
			// table gives EMPTY.
			if (reference is IInternalReference && !(table is MultiNameSymbolTable))
				table = ((IInternalReference) reference).AdaptedSymbolTable(table);

			if (table != null)
				return reference.Resolve(table, context);
			return ResolveResult.EMPTY;
		}

		/// <summary>
		/// Does nothing when the containing file has no project. scopeElement must implement
		/// IScope. Using directives whose target does not resolve are skipped. Namespace imports
		/// are added at level-2 and aliases at level-1, so level 5 gives imported types at 3 and
		/// aliases at 4.
		/// </summary>
		internal static void AddImportedSymbols(IWritableSymbolTable table, IElement scopeElement, IUsingDirective[] imports, int level)
		{
			IScope scope = (IScope) scopeElement;
			IProject project = scopeElement.GetContainingFile().GetProject();
			if (project == null)
				return;
			IDeclarationsCache declCache = scopeElement.GetManager().GetDeclarationsCache( DeclarationsCacheScope.ProjectScope(project, true));

			ArrayList namespaces = new ArrayList();
			Hashtable aliases = new Hashtable();
			// Maps each imported namespace (keyed by the namespace) and each alias (keyed by its
			// name string) to the first directive that introduced it. Both kinds of key share this
			// table.
			Hashtable elementsToDirectives = new Hashtable();
			foreach (IUsingDirective child in imports)
			{
				if (child is IUsingNamespaceDirective)
				{
					IUsingNamespaceDirective directive = (IUsingNamespaceDirective) child;
					IReferenceName usingNameReference = directive.ImportedNamespace;
					if (usingNameReference != null)
					{
						INamespace nspace = usingNameReference.Reference.Resolve() as INamespace;
						if (nspace != null)
						{
							namespaces.Add(nspace);
							if (elementsToDirectives[nspace] == null)
								elementsToDirectives[nspace] = directive;
						}
					}
				}
				else if (child is IUsingAliasDirective)
				{
					IUsingAliasDirective aliasDirective = (IUsingAliasDirective) child;
					string name = aliasDirective.AliasName;
					IReferenceName typeNameReference = aliasDirective.ImportedSymbol;
					if (typeNameReference != null)
					{
						IDeclaredElement element = typeNameReference.Reference.Resolve();
						if ((element is ITypeElement || element is INamespace) && element != null)
						{
							aliases[name] = element;
							if (elementsToDirectives[name] == null)
								elementsToDirectives[name] = aliasDirective;
						}
					}
				}
				else
					Logger.Assert(false, "unknown using directive: " + child.GetType());
			}
			if (namespaces.Count > 0)
			{
				// Collects short names the scope already sees: the nested elements of the
				// enclosing namespace declaration, or, outside a namespace body, what the cache
				// lists under the empty qualified name. Imported elements with those names are
				// skipped.
				HashSet lexicalyAvailableElementsInOtherNamespaces = new HashSet();
				if (scopeElement is INamespaceBodyNode)
				{
					INamespaceDeclaration namespaceDeclaration = (INamespaceDeclaration) ((INamespaceBodyNode)scopeElement).NamespaceDeclaration.ToElement();
					INamespace currNspace = (INamespace) namespaceDeclaration.DeclaredElement;
					foreach (IDeclaredElementInfo localyAvailableElement in currNspace.GetNestedElements(declCache))
						lexicalyAvailableElementsInOtherNamespaces.Add(localyAvailableElement.ShortName);
				}
				else
				{
					foreach (IDeclaredElementInfo locallyAvailableElement in declCache.GetElementsAtQualifiedName(string.Empty))
						lexicalyAvailableElementsInOtherNamespaces.Add(locallyAvailableElement.ShortName);
				}
				foreach (INamespace nspace in namespaces)
				{
					IUsingDirective directive = (IUsingDirective) elementsToDirectives[nspace];
					foreach (IDeclaredElementInfo declaredElementInfo in nspace.GetNestedElements(declCache))
					{
						// Nested namespaces are never brought in by a using-namespace directive,
						// only the other nested elements.
						if (declaredElementInfo.GetSymbolType() == DeclaredElementType.NAMESPACE)
							continue;
						if (lexicalyAvailableElementsInOtherNamespaces.Contains(declaredElementInfo.ShortName ))
							continue;
						ISymbolInfo symbolInfo = table.AddSymbol(declaredElementInfo, scope, level-2);
						// AddSymbol can return null, and only a returned symbol records which
						// directive imported it.
						if (symbolInfo != null)
							((SymbolInfoBase) symbolInfo).Using = directive;
					}
				}
			}
			// A repeated alias name keeps the element from its last directive but, through
			// elementsToDirectives, the first directive.
			foreach (string name in aliases.Keys)
			{
				ISymbolInfo symbolInfo = table.AddSymbol(name, (IDeclaredElement) aliases[name], scope, level-1);
				if (symbolInfo != null)
					((SymbolInfoBase) symbolInfo).Using = (IUsingDirective)elementsToDirectives[name];
			}
		}

		/// <summary>
		/// Forwards the name and filters unchanged to the table's own Filter.
		/// </summary>
		internal static ISymbolTable Filter(ISymbolTable table, string name, params ISymbolFilter[] filters)
		{
			return table.Filter(name, filters);
		}

		/// <summary>
		/// Holds only instance constructors, under the class's short name at level 0. Static
		/// constructors are excluded, and a null class gives the empty table.
		/// </summary>
		internal static ISymbolTable CreateConstructorSymbolTable(ITypeElement aClass)
		{
			if (aClass == null)
				return EmptySymbolTable.INSTANCE;

			ISymbolTable result = new NameSymbolTable(aClass.ShortName);
			foreach (IConstructor constructor in aClass.Constructors)
			{
				if (!constructor.IsStatic)
					((IWritableSymbolTable) result).AddSymbol(constructor, null, 0);
			}
			return result;
		}

		internal static IResolveResult ResolveConstructor(IReference reference, IAccessContext context, string name, IArgument[] arguments)
		{
			ISymbolTable table = reference.GetReferenceSymbolTable(true);
			// Filters are passed in this order: argument count, parameter match, access, static
			// context, then best overload among the survivors.
			table = Filter(table, name,
				new ParameterNumberFilter(arguments.Length),
				new MatchParametersFilter(arguments),
				new AccessRightsFilter(context),
				new StaticFilter(context),
				new BestFunctionMemberFilter(arguments)
			);
			return table.GetResolveResult(name);
		}

		/// <summary>
		/// Never returns null. Variables give their declared type, with a missing type asserting
		/// and yielding Unknown. Type elements give their declared type, methods give a method
		/// type, and anything else gives Unknown.
		/// </summary>
		public static IType GetType(IDeclaredElement declaredElement)
		{
			Logger.Assert(declaredElement != null);
			if (declaredElement is IVariable)
			{
				IType type = ((IVariable) declaredElement).Type;
				if (type == null)
				{
					Logger.Assert(false, "type == null for " + declaredElement.GetElementType());
					return Predefined.GetInstance(declaredElement.GetManager().Solution).Type.Unknown;
				}
				return type;
			}
			if (declaredElement is ITypeElement)
				return TypeFactory.CreateType((ITypeElement) declaredElement);
			if (declaredElement is IMethod)
				return MethodType.CreateInstance((IMethod) declaredElement);

			return Predefined.GetInstance(declaredElement.GetManager().Solution).Type.Unknown;
		}

		/// <summary>
		/// Chooses the filter chain from the expression's syntactic role. An invoked expression
		/// gets function-member, arity and parameter matching ending in best overload. An argument
		/// to creating a delegate type gets methods whose signature fits the delegate. Anything
		/// else, including an argument to creating a non-delegate type, gets the default chain,
		/// which excludes invocable members.
		/// </summary>
		public static ISymbolFilter[] ReferenceExpressionResolveFilters(IExpression expression, IAccessContext context)
		{
			IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(expression);
			if (invocationExpression != null)
			{
				IArgument[] arguments = invocationExpression.Arguments;
				return new ISymbolFilter[]{
					IsFunctionMemberFilter.INSTANCE,
					ImportedElementsFilter.INSTANCE,
					new AccessRightsFilter(context),
					new StaticFilter(context),
					new ParameterNumberFilter(arguments.Length),
					new MatchParametersFilter(arguments),
					OverriddenFilter.INSTANCE,
					new BestFunctionMemberFilter(arguments)
				};
			}

			IObjectCreationExpression creationExpression = ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(expression));
			if (creationExpression != null)
			{
				IDeclaredType type = TypeFactory.CreateType(((IObjectCreationExpressionNode) creationExpression.ToTreeNode()).CreatedType);
				if (type.GetTypeElement() is IDelegate)
				{
					return new ISymbolFilter[]{
						ImportedElementsFilter.INSTANCE,
						IsMethodFilter.INSTANCE,
						new HasCorrectSignatureFilter(type),
						new AccessRightsFilter(context),
						new StaticFilter(context),
						OverriddenFilter.INSTANCE
					};
				}
			}

			return new ISymbolFilter[]{
				LastCandidateIsLocalFilter.INSTANCE,
				TypeIsBetterThanNamespaceFilter.INSTANCE,
				IsNotInvocableFilter.INSTANCE,
				new AccessRightsFilter(context),
				ImportedElementsFilter.INSTANCE,
				SameElementsFilter.INSTANCE,
				new StaticFilter(context),
				OverriddenFilter.INSTANCE
			};
		}
	}
}
