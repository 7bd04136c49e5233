/*
 * Analyses and edits using directives in a type-and-namespace holder. Conflict detection gathers
 * the names already imported along the holder chain and intersects them with the types a namespace
 * exports, or with an alias name. It then collects references in scope whose topmost qualifier has
 * one of those names, temporarily adds the directive, and reports references whose resolve
 * changes. Other helpers check alias validity and duplicates, insert directives in sorted order,
 * and find whether a namespace import is used through the finder and the symbol table's record of
 * which using supplied a symbol.
 */
using System;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
	public sealed class UsingUtil
	{
		/// <summary>
		/// Pairs an element and its reference with the type the reference resolved to before the
		/// directive is added.
		/// </summary>
		internal class Conflict
		{
			public IElement element;
			public IReference reference;
			public ITypeElement resolve;
			public Conflict(IElement element, IReference reference, ITypeElement resolve)
			{
				this.element = element;
				this.reference = reference;
				this.resolve = resolve;
			} 
		}

		private UsingUtil() {}

		/// <summary>
		/// Walks the tree under scope and returns Conflict objects for the references whose
		/// qualifier name is suspicious.
		/// </summary>
		private static System.Collections.ArrayList CollectReferences(IElement scope, HashSet suspiciousNames, Key filterKey)
		{
			ReferenceCollector collector = new ReferenceCollector(suspiciousNames, filterKey);
			collector.ProcessTreeNode(scope.ToTreeNode());
			return collector.References;
		}

		private class ReferenceCollector
		{
			private HashSet mySuspiciousNames = null;
			private Key myFilterKey;

			private System.Collections.ArrayList myReferences = new System.Collections.ArrayList();
			public System.Collections.ArrayList References
			{
				get
				{
					return myReferences;
				}
			}

			public ReferenceCollector(HashSet names, Key filterKey)
			{
				this.mySuspiciousNames = names;
				this.myFilterKey = filterKey;
			}

			public void ProcessTreeNode(ITreeNode node)
			{
				// A child is descended into only when none of its references was collected, so
				// within a subtree the outermost matching reference is the one recorded.
				for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
					IElement element = child.ToElement();
					IReference[] references = ReferenceUtil.ExtractBindableReferences(element);
					bool success = false;
					foreach (IReference reference in references) {
						if (TryCollectReference(reference, element))
							success = true;
					}
					if (!success)
						ProcessTreeNode(child);
				}
			}

			private bool TryCollectReference(IReference reference, IElement element)
			{
				// Matching uses the topmost qualifier's name; the "Attribute" check lets a
				// reference written as Serializable match a suspicious SerializableAttribute.
				IReference qual = ReferenceUtil.ExtractTopmostQualifierReference(reference);
				if (qual != null) {
					string name = qual.GetName();
					if (mySuspiciousNames.Contains(name) || mySuspiciousNames.Contains(name + "Attribute")) {
						IDeclaredElement resolve = reference.Resolve();
						if (resolve != null && resolve is ITypeElement) {
							// References carrying data under the filter key are not recorded but
							// still count as handled, so their subtree is not searched.
							if (myFilterKey == null || ((IUserDataHolder) reference).GetData(myFilterKey) == null) {
								myReferences.Add(new Conflict(element, reference, (ITypeElement) resolve));
							}
							// Any qualifier that resolves to a type counts as handled, whether or
							// not it passed the filter.
							return true;
						}
					}
				}
				return false;
			}
		}


		private static System.Collections.ArrayList CollectNamespaceExports(IFile file, INamespace ns)
		{
			// A null namespace exports nothing.
			if (ns == null)
				return new System.Collections.ArrayList();
			PsiManager manager = file.GetManager();
			IProject project = file.GetProject();
			// Uses a project-scoped declarations cache when the file belongs to a project, and a
			// solution-scoped one otherwise.
			IDeclarationsCache cache = manager.GetDeclarationsCache(project == null? DeclarationsCacheScope.SolutionScope(manager.Solution, true): DeclarationsCacheScope.ProjectScope(project, true));
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			foreach (IDeclaredElementInfo declaredElementInfo in ns.GetNestedElements(cache))
			{
				// Only classes, delegates, enums, interfaces and structs are kept; any other kind
				// is skipped by continue.
				switch(declaredElementInfo.GetSymbolType())
				{
					case DeclaredElementType.CLASS:
					case DeclaredElementType.DELEGATE:
					case DeclaredElementType.ENUM:
					case DeclaredElementType.INTERFACE:
					case DeclaredElementType.STRUCT:
						break;
					default:
						continue;
				}
				AccessRights accessRights = declaredElementInfo.GetAccessRights();
				// Keeps public, internal and unspecified access; other access rights are excluded.
				if (accessRights == AccessRights.PUBLIC || accessRights == AccessRights.INTERNAL || accessRights == AccessRights.NONE)
					result.Add(declaredElementInfo);
			}
			return result;
		}

		private static bool ContainedIn(IDeclaredElement element, ITypeAndNamespaceHolder scope)
		{
			if (element == null)
				return false;
			if (scope is IFile)
			{
				IFile file = (IFile) scope;
				foreach (IDeclaration declaration in element.GetDeclarations())
				{
					if (declaration.GetContainingFile() == file)
						return true;
				}
			}
			else
			{
				Logger.Assert(scope is INamespaceDeclaration);
				INamespaceDeclaration namespaceDeclaration = (INamespaceDeclaration) scope;
				foreach (IDeclaration declaration in element.GetDeclarations())
				{
					for (INamespaceDeclaration declNamespace = declaration.GetContainingNamespaceDeclaration(); ; declNamespace = declNamespace.ContainingNamespace)
					{
						if (declNamespace == null)
							break;
						if (declNamespace == namespaceDeclaration)
							return true;
					}
				}
			}
			return false;
		}

		private static void CollectImportsFromUsingList(ITypeAndNamespaceHolder scope, HashSet importedNames)
		{
			IUsingDirective[] directives = scope.Imports;
			foreach (IUsingDirective usingDirective in directives)
			{
				if (usingDirective is IUsingAliasDirective)
				{
					// An alias contributes its alias name, while a namespace import contributes
					// the short names of its exported types; an import that doesn't resolve to a
					// namespace adds nothing.
					importedNames.Add(((IUsingAliasDirective) usingDirective).AliasName);
				}
				else
				{
					Logger.Assert(usingDirective is IUsingNamespaceDirective);
					IDeclaredElement ns = ((IUsingNamespaceDirective) usingDirective).ImportedNamespace.Reference.Resolve();
					if (ns is INamespace)
					{
						System.Collections.ArrayList nsExports = CollectNamespaceExports(scope.GetContainingFile(), (INamespace) ns);
						foreach (IDeclaredElementInfo export in nsExports)
							importedNames.Add(export.ShortName);
					}
				}
			}
		}

		internal static System.Collections.ArrayList GetImportConflictsInternal(ITypeAndNamespaceHolder scope, INamespace ns, Key filterKey)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();

			// collecting all imports into one list - alias names and namespaces

			HashSet importedNames = new HashSet();
			{
				// Walks outward through the enclosing holders, so imports of outer namespaces and
				// the file also count.
				for (ITypeAndNamespaceHolder curHolder = scope; curHolder != null; curHolder = curHolder.ContainingTypeAndNamespaceHolder)
					CollectImportsFromUsingList(curHolder, importedNames);
			}

			// determining common names in the namespace and into import lists in parents

			HashSet suspiciousNames = new HashSet();
			{
				// A name is suspicious when the namespace exports it and it is already imported:
				// if Timer is imported and ns also exports Timer, Timer is suspicious.
				System.Collections.ArrayList exports = CollectNamespaceExports(scope.GetContainingFile(), ns);
				foreach (IDeclaredElementInfo e in exports)
				{
					if (importedNames.Contains(e.ShortName))
						suspiciousNames.Add(e.ShortName);
				}
			}

			// searching for ambiguous import in scope

			if (suspiciousNames.Count > 0)
			{
				// Resolves are captured before the directive is added; the directive is then added
				// inside a temporary change, and any reference whose resolve now differs is a
				// conflict.
				System.Collections.ArrayList references = CollectReferences(scope, suspiciousNames, filterKey);
				PsiManager manager = scope.GetManager();
				IUsingDirective ambiguousDirective = manager.ElementFactory.CreateUsingDirective(ns.QualifiedName);
				manager.StartTemporaryChange();
				scope.AddImportAfter(ambiguousDirective, null);
				foreach (Conflict conflict in references)
				{
					if (conflict.reference.Resolve() != conflict.resolve)
						result.Add(conflict);
				}
				manager.FinishTemporaryChange();
			}
			return result;
		}

		/// <summary>
		/// Alias variant: the alias name is the only suspicious name, and the alias must first pass
		/// the validity check, otherwise InvalidOperationException is thrown.
		/// </summary>
		internal static System.Collections.ArrayList GetImportConflictsInternal(ITypeAndNamespaceHolder scope, IUsingAliasDirective directive, Key filterKey)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();

			HashSet suspiciousNames = new HashSet();
			suspiciousNames.Add(directive.AliasName);

			// Collects every reference already using the alias name, with no filter, and passes
			// them as ignored usages so existing uses don't make the alias invalid.
			System.Collections.ArrayList allReferences = CollectReferences(scope, suspiciousNames, null);
			IReference[] ignoreUsage = new IReference[allReferences.Count];
			for (int i = 0; i < allReferences.Count; i++)
				ignoreUsage[i] = ((Conflict) allReferences[i]).reference;
			if (!CheckAliasValidInScopeInternal(scope, directive, ignoreUsage))
				throw new InvalidOperationException("Alias directive is not valid in the given scope");

			System.Collections.ArrayList references = CollectReferences(scope, suspiciousNames, filterKey);
			PsiManager manager = scope.GetManager();
			manager.StartTemporaryChange();
			scope.AddImportAfter(directive, null);
			foreach (Conflict conflict in references)
			{
				if (conflict.reference.Resolve() != conflict.resolve)
					result.Add(conflict);
			}
			manager.FinishTemporaryChange();
			return result;
		}

		/// <summary>
		/// Returns false when the alias name clashes with a nested element of the declared
		/// namespace or with a namespace or type declared in the holder. It also fails on an
		/// existing alias of the same name, or on a reference of that name that is neither ignored
		/// nor resolves to a type declared inside scope. With a null ignoreUsage, any such
		/// reference makes the alias invalid.
		/// </summary>
		internal static bool CheckAliasValidInScopeInternal(ITypeAndNamespaceHolder scope, IUsingAliasDirective alias, IReference[] ignoreUsage)
		{
			string aliasName = alias.AliasName;
			if (scope is INamespaceDeclaration)
			{
				INamespace declaration = (INamespace) ((INamespaceDeclaration) scope).DeclaredElement;
				PsiManager manager = scope.GetManager();
				IProject project = scope.GetContainingFile().GetProject();
				IDeclarationsCache cache = manager.GetDeclarationsCache(project == null? DeclarationsCacheScope.SolutionScope(manager.Solution, true): DeclarationsCacheScope.ProjectScope(project, true));
				foreach (IDeclaredElementInfo name in declaration.GetNestedElements(cache))
				{
					if (name.ShortName == aliasName)
						return false;
				}
			}
			else
			{
				foreach (INamespaceDeclaration namespaceDeclaration in scope.NamespaceDeclarations)
				{
					if (namespaceDeclaration.DeclaredName == aliasName)
						return false;
				}
				foreach (ITypeDeclaration typeDeclaration in scope.TypeDeclarations)
				{
					if (typeDeclaration.DeclaredName == aliasName)
						return false;
				}
			}
			foreach (IUsingDirective usingDirective in scope.Imports)
			{
				if (usingDirective is IUsingAliasDirective && ((IUsingAliasDirective) usingDirective).AliasName == aliasName)
					return false;
			}

			{
				HashSet suspiciousNames = new HashSet();
				suspiciousNames.Add(aliasName);
				System.Collections.ArrayList conflicts = CollectReferences(scope, suspiciousNames, null);
				foreach (Conflict conflict in conflicts)
				{
					if (ignoreUsage == null)
						return false;
					bool found = false;
					foreach (IReference reference in ignoreUsage)
					{
						if (reference == conflict.reference)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						// A reference resolving to a type declared inside scope is tolerated and
						// does not invalidate the alias.
						if (conflict.resolve != null)
						{
							found = false;
							IDeclaration[] declarations = conflict.resolve.GetDeclarations();
							foreach (IDeclaration declaration in declarations)
							{
								if (scope.ToTreeNode().Contains(declaration.ToTreeNode()))
								{
									found = true;
									break;
								}
							}
							if (found)
							{
								continue;
							}
						}
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Collects conflicts, when imporing the namespace in the scope. The method actually creates
		/// the import directive (temporarily) and enumerates all identifiers in the code. If identifier
		/// is in import, it checks the resolve for changes. If it is different the method gathers conflict object
		/// to group of changes that causing specified usage directive to become ambiguous
		/// </summary>
		/// <param name="scope">Scope to check usages of namespace in</param>
		/// <param name="ns">Imported namespace</param>
		/// <returns>Elements holding the references whose resolve would change after the import</returns>
		public static IElement[] GetImportConflicts(ITypeAndNamespaceHolder scope, INamespace ns)
		{
			System.Collections.ArrayList conflicts = GetImportConflictsInternal(scope, ns, null);
			IElement[] result = new IElement[conflicts.Count];
			for (int i = 0; i < conflicts.Count; i++)
			{
				result[i] = ((Conflict) conflicts[i]).element;
			}
			return result;
		}

		/// <summary>
		/// Checks if the given alias can be imported in the given scope
		/// </summary>
		/// <param name="scope">Scope of import</param>
		/// <param name="alias">Alias directive for import</param>
		/// <returns>True if the directive can be imported</returns>
		public static bool CheckAliasValidInScope(ITypeAndNamespaceHolder scope, IUsingAliasDirective alias)
		{
			return CheckAliasValidInScopeInternal(scope, alias, null);
		}
		/// <summary>
		/// Walks outward through the holders. A namespace import already exists when an enclosing
		/// namespace declaration has the same qualified name or any holder imports that name; an
		/// alias already exists when any holder has an alias of the same name.
		/// </summary>
		public static bool CheckAlreadyExists(ITypeAndNamespaceHolder scope, IUsingDirective directive)
		{
			string qName = "";
			if (directive is IUsingNamespaceDirective)
				qName = ((IUsingNamespaceDirective) directive).ImportedNamespace.QualifiedName;

			while (scope != null)
			{
				if (directive is IUsingNamespaceDirective)
				{
					if (scope is INamespaceDeclaration && qName == ((INamespaceDeclaration) scope).QualifiedName)
						return true;
				}
				foreach (IUsingDirective usingDirective in scope.Imports)
				{
					if (directive is IUsingAliasDirective && usingDirective is IUsingAliasDirective)
					{
						if (((IUsingAliasDirective) directive).AliasName == ((IUsingAliasDirective) usingDirective).AliasName)
							return true;
					}
					if (directive is IUsingNamespaceDirective && usingDirective is IUsingNamespaceDirective)
					{
						if (qName == ((IUsingNamespaceDirective) usingDirective).ImportedNamespace.QualifiedName)
							return true;
					}
				}
				scope = scope.ContainingTypeAndNamespaceHolder;
			}
			return false;
		}
		public static IUsingDirective AddImportTo(ITypeAndNamespaceHolder scope, IUsingDirective directive)
		{
			// With sorting off, the directive goes through AddImportBefore with a null anchor.
			if (!CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.SortUsings)
				return scope.AddImportBefore(directive, null);
			IUsingDirective[] usingDirectives = scope.Imports;
			if (directive is IUsingAliasDirective)
			{
				string name = ((IUsingAliasDirective) directive).AliasName;
				// Scans aliases from the end and inserts after the first directive that is not an
				// alias with a greater name: with aliases A and C, a new B skips C and lands after
				// A. If every directive is a greater alias, the anchor is null.
				for (int i = usingDirectives.Length-1; i >= 0; i--)
				{
					IUsingDirective usingDirective = usingDirectives[i];
					if (usingDirective is IUsingAliasDirective && 0 < string.Compare(((IUsingAliasDirective) usingDirective).AliasName, name))
						continue;
					return scope.AddImportAfter(directive, usingDirective);
				}
				return scope.AddImportAfter(directive, null);
			}
			else
			{
				Logger.Assert(directive is IUsingNamespaceDirective);
				string name = ((IUsingNamespaceDirective) directive).ImportedNamespace.QualifiedName;
				for(int i = 0; i < usingDirectives.Length; i++)
				{
					IUsingDirective usingDirective = usingDirectives[i];
					// The first non-namespace directive ends the namespace group, so namespace
					// imports stay ahead of aliases.
					if (!(usingDirective is IUsingNamespaceDirective))
						return scope.AddImportBefore(directive, usingDirective);
					string usingName = ((IUsingNamespaceDirective) usingDirective).ImportedNamespace.QualifiedName;
					// System-prefixed names are ordered within a leading System group, and other
					// names are ordered after it. With System, System.IO and MyLib present,
					// System.Text skips both System entries and goes before MyLib; Alpha skips the
					// System group and goes before MyLib since MyLib compares greater.
					if (name.StartsWith("System"))
					{
						if (usingName.StartsWith("System") && 0 >= string.Compare(usingName, name))
							continue;
						return scope.AddImportBefore(directive, usingDirective);
					}
					else
					{
						if (!usingName.StartsWith("System") && 0 < string.Compare(usingName, name))
							return scope.AddImportBefore(directive, usingDirective);
					}
				}
				return scope.AddImportBefore(directive, null);
			}
		}

		/// <summary>
		/// Find-result consumer that only sets a flag when a found qualifiable reference was
		/// supplied by the watched directive; GetResults returns nothing.
		/// </summary>
		private class UsingDirectiveUsageConsumer : IFindResultConsumer
		{
			private IUsingDirective myDirective;
			private bool myUsageFound = false;
			public UsingDirectiveUsageConsumer(IUsingDirective directive)
			{
				myDirective = directive;
			}
			public bool UsageFound { get { return myUsageFound; } }

			public bool AddOccurrence(object item)
			{
				IQualifiableReference union = item as IQualifiableReference;
				if (union == null)
					return false;
				if (GetUsingOf(union) == myDirective)
				{
					myUsageFound = true;
					return true;
				}
				return false;
			}
			public object[] GetResults()
			{
				return null;
			}
		}

		/// <summary>
		/// Determines if the given directive is used in the scope
		/// </summary>
		/// <param name="directive">Namespace-import directive</param>
		/// <returns>True if the import is used in the scope</returns>
		public static bool IsDirectiveUsed(IUsingDirective directive)
		{
			// Searches the holder's tree for references to the exported types of the imported
			// namespace and reports whether any of them came through this directive. An import
			// that doesn't resolve to a namespace counts as unused, and alias directives always
			// count as used.
			if (directive is IUsingNamespaceDirective)
			{
				IDeclaredElement ns = ((IUsingNamespaceDirective) directive).ImportedNamespace.Reference.Resolve();
				if (!(ns is INamespace))
					return false;
				ITypeAndNamespaceHolder scope = TypeAndNamespaceHolderNavigator.GetByImport(directive);
				System.Collections.ArrayList exportsCollection = CollectNamespaceExports(directive.GetContainingFile(), (INamespace) ns);
				IDeclaredElementInfo[] exports = (IDeclaredElementInfo[]) exportsCollection.ToArray(typeof (IDeclaredElementInfo));
				UsingDirectiveUsageConsumer consumer = new UsingDirectiveUsageConsumer(directive);
				directive.GetManager().Finder.FindReferences(exports, SearchDomainFactory.CreateSearchDomain(scope.ToTreeNode()), consumer, JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
				return consumer.UsageFound;
			}
			Logger.Assert(directive is IUsingAliasDirective);
			return true;
		}

		/// <summary>
		/// Looks through the symbol table's entries for the reference's name and returns the using
		/// of the entry mapping to the resolved element; an unresolved reference or a symbol not
		/// brought in by a using yields null.
		/// </summary>
		public static IUsingDirective GetUsingOf(IQualifiableReference reference)
		{
			IDeclaredElement resolve = reference.Resolve();
			if (resolve == null)
				return null;
			ISymbolTable symbolTable = reference.GetReferenceSymbolTable(false);
			foreach (ISymbolInfo symbolInfo in symbolTable.GetAllSymbolInfos(reference.GetName()))
			{
				if (symbolInfo.Using != null && symbolInfo.GetDeclaredElement() == resolve)
					return symbolInfo.Using;
			}
			return null;
		}
	}
}
