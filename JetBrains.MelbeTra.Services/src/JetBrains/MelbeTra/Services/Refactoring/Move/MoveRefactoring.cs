/*
 * Moves a top-level, source-declared type into another namespace, keeps references to it bound,
 * and removes using directives the move makes unneeded. The constructor rejects compiled and
 * nested types, collects references lying outside the type's own declarations, and creates the
 * conflict searcher. GetDocuments performs a trial move inside a temporary change to find which
 * references and using directives are affected, restores the element, and caches the touched
 * documents; Execute triggers this first if it has not run yet. Execute then moves every
 * declaration for real, rebinds each still-valid reference to the moved element, and removes using
 * directives for the old namespace that no longer resolve or are no longer used.
 * MoveTypeElementConflictSearcher reports any existing element at the destination's full name.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

namespace JetBrains.MelbeTra.Services.Refactoring.Move
{
	public class MoveRefactoring
	{
		private ITypeElement myElementToMove;
		private string myNamespaceName;
		/// <summary>
		/// Filled at construction; Execute replaces the contents with the rebound references.
		/// </summary>
		private ArrayList myReferences;
		private IConflictSearcher myConflictSearcher;
		/// <summary>
		/// Null until SetDocuments runs; afterwards it holds the cached list of documents the move
		/// touches.
		/// </summary>
		private IDocument[] myDocuments = null;

		/// <summary>
		/// These two lists are filled while documents are collected and read by Execute when it
		/// removes using directives.
		/// </summary>
		private ArrayList myUnusedUsings = new ArrayList();
		private ArrayList myUsedUsings = new ArrayList();

		public ITypeElement ElementToMove
		{
			get { return myElementToMove; }
		}

		public IConflictSearcher ConflictSearcher
		{
			get { return myConflictSearcher; }
		}

		public string NamespaceName
		{
			get { return myNamespaceName; }
		}
		
		public MoveRefactoring(ITypeElement elementToMove, string namespaceName, IProgressIndicator pi)
		{
			Logger.Assert(elementToMove != null);
			
			myElementToMove = elementToMove;
			myNamespaceName = namespaceName;
			if (myElementToMove is ICompiledElement)
			{
				throw new LibraryElementException();
			}

			// Only types without a containing type can move; CanMove applies the same test.
			if (myElementToMove.GetContainingType() != null)
			{
				throw new CannotMoveNestedTypeToNamespaceException();
			}

			SearchReferences(pi);
			myConflictSearcher = CreateConflictSearcher();
		}


		private IConflictSearcher CreateConflictSearcher()
		{
			return new MoveTypeElementConflictSearcher(this);
		}

		/// <summary>
		/// Returns true when FindNeighboursAt finds no other element in the type's current
		/// namespace in the project of its first declaration. In that case the namespace's using
		/// directives may lose their last target.
		/// </summary>
		private bool IsPossiblyLastAccessibleClass()
		{
			IProject project = myElementToMove.GetDeclarations()[0].GetContainingFile().GetProject();
			IDeclarationsCache cache = myElementToMove.GetManager().GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
			INamespace ns = myElementToMove.GetContainingNamespace();

			return !FindNeighboursAt(cache, ns);
		}

		private bool FindNeighboursAt(IDeclarationsCache cache, INamespace ns)
		{
			// A type with no containing namespace is looked up under the empty (global) qualified
			// name.
			IDeclaredElementInfo [] elementInfos = cache.GetElementsAtQualifiedName(ns == null ? "" : ns.QualifiedName);
			foreach (IDeclaredElementInfo elementInfo in elementInfos)
			{
				IDeclaredElement element = elementInfo.GetDeclaredElement();
				if (element != myElementToMove)
				{
					// Nested namespaces are searched recursively. If the moving type is internal,
					// only another internal element counts as a neighbour; otherwise any other
					// element does. Example: moving internal A out of N, which also holds public
					// B, finds no neighbour.
					INamespace elementAsNamespace = element as INamespace;
					if (elementAsNamespace != null)
					{
						if (FindNeighboursAt(cache, elementAsNamespace))
						{
							return true;
						}
					}
					else if (((IModifiersOwner) myElementToMove).GetAccessRights() == AccessRights.INTERNAL)
					{
						if (((IModifiersOwner) element).GetAccessRights() == AccessRights.INTERNAL)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}

		private void SearchReferences(IProgressIndicator pi)
		{
			FindResultConsumer resultConsumer = new FindResultConsumer();
			SearchPattern pattern = SearchPattern.FIND_USAGES;
			ISolution solution = myElementToMove.GetManager().Solution;
			SearchAction searchAction = new SearchAction(PsiManager.GetInstance(solution).Finder, myElementToMove, resultConsumer, pattern);
			searchAction.Task(pi);
			
			myReferences = new ArrayList();
			foreach(IReference reference in resultConsumer.GetResults())
			{
				// we should not add reference from declaration we actually moving 
				IElement element = reference.GetElement();
				bool foundInElementToMover = false;
				IDeclaration [] declarations = myElementToMove.GetDeclarations();
				foreach(IDeclaration declaration in declarations)
				{
					// Containment is checked against every declaration, so a type split into
					// several declarations excludes references from all of its parts.
					if (declaration.ToTreeNode().Contains(element.ToTreeNode()))
					{
						foundInElementToMover = true;
						break;
					}
				}

				if (!foundInElementToMover)
					myReferences.Add(reference);
			}
		}

		private void SearchNamespaceReferences(IProgressIndicator pi)
		{
			INamespace ns = myElementToMove.GetContainingNamespace();
			if (ns == null) return;

			// Widens the search to the outermost ancestor namespace that holds only this chain.
			// For example, with A containing only B, usings of A are searched as well as those of
			// A.B.
			ns = GetMinimumParentContainingNamespace(ns);

			FindResultConsumer resultConsumer = new FindResultConsumer();
			SearchPattern pattern = SearchPattern.FIND_USAGES;
			ISolution solution = ns.GetManager().Solution;
			SearchAction searchAction = new SearchAction(PsiManager.GetInstance(solution).Finder, ns, resultConsumer, pattern);
			searchAction.Task(pi);

			myUnusedUsings.Clear();
			myUsedUsings.Clear();

			foreach (IReference reference in resultConsumer.GetResults())
			{
				IReferenceName referenceName = reference.GetElement() as IReferenceName;
				// Climbs from the found name to the outermost name it qualifies, e.g. from "A" in
				// "A.B.C" up to "A.B.C", because only the full name is a using's imported
				// namespace.
				IReferenceName parentName = ReferenceNameNavigator.GetByQualifier(referenceName);
				while (parentName != null)
				{
					referenceName = parentName;
					parentName = ReferenceNameNavigator.GetByQualifier(referenceName);
				}

				if (referenceName != null)
				{
					IUsingNamespaceDirective usingNamespaceDirective =
						UsingNamespaceDirectiveNavigator.GetByImportedNamespace(referenceName);

					if (usingNamespaceDirective != null)
					{
						// get unused for this file - it's fast
						CheckUsingResolver resolver = new CheckUsingResolver(ns);
						resolver.ProcessFile(usingNamespaceDirective.GetContainingFile());
						if (resolver.GetUnusedUsingDirectives().Contains(usingNamespaceDirective))
							myUnusedUsings.Add(usingNamespaceDirective);
						else
							myUsedUsings.Add(usingNamespaceDirective);
					}
				}
			}
		}

		/// <summary>
		/// Walks up to the outermost parent namespace that contains nothing but the namespace below it
		/// </summary>
		private static INamespace GetMinimumParentContainingNamespace(INamespace containingNamespace)
		{
			while (true)
			{
				string qualifiedName = containingNamespace.QualifiedName;
				Logger.Assert(qualifiedName != null, "qualifiedName != null");

				string parentsName;
				// The prefix before the last segment is taken as the parent name, e.g. "A.B" for
				// "A.B.C". An empty or null prefix means the top level has been reached.
				StringUtil.SplitName(qualifiedName, out parentsName);
				if (parentsName == null || parentsName.Length == 0)
				{
					break;
				}

				PsiManager manager = containingNamespace.GetManager();
				IDeclarationsCache cache = manager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(manager.Solution, true));
				IDeclaredElementInfo info = cache[parentsName];
				INamespace parentNamespace = (INamespace) info.GetDeclaredElement();
				// The walk stops at the first parent holding more than one nested element, so a
				// namespace with siblings is never included.
				if (parentNamespace.GetNestedElements(cache).Length != 1)
				{
					break;
				}
				containingNamespace = parentNamespace;
			}
			return containingNamespace;
		}

		public static bool CanMove(ITypeElement typeElement)
		{
			// Types with no source declaration cannot move.
			if (typeElement.GetDeclarations().Length == 0)
				return false;
			return typeElement.GetContainingType() == null;
		}

		public void Execute(IProgressIndicator pi)
		{
			// Makes sure the using lists are populated before they are read below.
			if (myDocuments == null)
				SetDocuments(NullProgressIndicator.INSTANCE);
			
			IDeclaration[] declarations = myElementToMove.GetDeclarations();
			Logger.Assert(declarations.Length > 0, "declarations.Length > 0");
			IFile oldFile = declarations[0].GetContainingFile();
			IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(oldFile.ProjectItem);
			// Only the document of the first declaration is checked; the move is abandoned if it
			// cannot be made writable.
			if (Shell.Shell.Instance.DocumentManager.EnsureWritable(document) != JetBrains.MelbeTra.Editor.EnsureWritableResult.SUCCESS)
				return;

			// Captured before the move, because afterwards the element reports its new namespace.
			INamespace oldNamespace = myElementToMove.GetContainingNamespace();

			// move
			MoveDeclarations();

			// restoring all references and rebinding them to moved element
			ArrayList newReferences = new ArrayList();
			foreach (IReference reference in myReferences)
			{
				// References no longer valid after the move are dropped; each valid one is
				// replaced by the result of BindTo.
				if (reference.IsValid())
					newReferences.Add(reference.BindTo(myElementToMove));
			}
			myReferences.Clear();
			myReferences.AddRange(newReferences);

			if (oldNamespace != null)
			{
				// removing unused usings
				foreach (IUsingNamespaceDirective usingNamespaceDirective in myUnusedUsings)
				{
					// A directive whose imported namespace no longer resolves after the move is
					// removed.
					if (usingNamespaceDirective.ImportedNamespace.Reference.Resolve() == null)
					{
						RemoveUsingDirective(usingNamespaceDirective);
					}
				}

				foreach (IUsingNamespaceDirective usingNamespaceDirective in myUsedUsings)
				{
					if (usingNamespaceDirective.ImportedNamespace.Reference.Resolve() == null)
					{
						RemoveUsingDirective(usingNamespaceDirective);
					}
					else
					{
						// A used directive that still resolves is checked again against the old
						// namespace and removed if no type reference now resolves through it.
						CheckUsingResolver resolver = new CheckUsingResolver(oldNamespace);
						resolver.ProcessFile(usingNamespaceDirective.GetContainingFile());
						if (resolver.GetUnusedUsingDirectives().Contains(usingNamespaceDirective))
						{
							RemoveUsingDirective(usingNamespaceDirective);
						}
					}
				}
			}
		}

		private static void RemoveUsingDirective(IUsingNamespaceDirective usingNamespaceDirective)
		{
			// A using directive can sit at file level or inside a namespace declaration, so both
			// owners are tried.
			IFile file = FileNavigator.GetByImport(usingNamespaceDirective);
			if (file != null)
				file.RemoveImport(usingNamespaceDirective);
			else
			{
				INamespaceDeclaration namespaceDeclaration = NamespaceDeclarationNavigator.GetByImport(usingNamespaceDirective);
				if (namespaceDeclaration != null)
					namespaceDeclaration.RemoveImport(usingNamespaceDirective);
			}
		}

		private void MoveDeclarations()
		{
			IDeclaration[] declarations = myElementToMove.GetDeclarations();
			ITypeDeclaration newTypeDeclaration = null;
			foreach (IDeclaration declaration in declarations)
			{
				ITypeDeclaration typeDeclaration = (ITypeDeclaration) declaration;
				newTypeDeclaration = MoveDeclaration(typeDeclaration);
			}
			// Each declaration is replaced by a new one, so the element is re-read from the last
			// moved declaration.
			myElementToMove = newTypeDeclaration.DeclaredElement;
		}

		public IDocument[] GetDocuments(IProgressIndicator progressIndicator)
		{
			if (myDocuments == null)
				SetDocuments(progressIndicator);
			return myDocuments;
		}

		private void SetDocuments(IProgressIndicator progressIndicator)
		{
			IDeclaration[] declarations = myElementToMove.GetDeclarations();
			Hashtable documentHashtable = new Hashtable();
			ArrayList documentsList = new ArrayList(declarations.Length);
			// Starts the list with one document per distinct file holding a declaration of the
			// type.
			foreach (IDeclaration declaration in declarations)
			{
				ITypeDeclaration typeDeclaration = (ITypeDeclaration) declaration;
				IProjectItem projectItem = typeDeclaration.GetContainingFile().ProjectItem;
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
				if (!documentHashtable.ContainsKey(projectItem))
				{
					documentHashtable[projectItem] = document;
					documentsList.Add(document);
				}
			}

			ArrayList movedReferences = new ArrayList();
			PsiManager elementManager = myElementToMove.GetManager();
			ITypeElement backUpOldElement = myElementToMove;
			// Trial move: a reference that no longer resolves to the moved element marks a file
			// that needs editing. The finally block discards the change and restores the original
			// element even if something throws.
			elementManager.StartTemporaryChange();
			try
			{
				MoveDeclarations();
				foreach (IReference reference in myReferences)
				{
					if (reference.Resolve() != myElementToMove)
						movedReferences.Add(reference);
				}
			}
			finally
			{
				elementManager.FinishTemporaryChange();
				myElementToMove = backUpOldElement;
			}

			DocumentCollectionUtil.Documents docs = new DocumentCollectionUtil.Documents();
			docs.AddReferences((IReference []) movedReferences.ToArray(typeof(IReference)));

			// If the type may be the last one in its namespace, every using of the namespace chain
			// is collected. Otherwise only usings of the old namespace that are used in the
			// affected documents are recorded.
			if (IsPossiblyLastAccessibleClass())
			{
				INamespace ns = myElementToMove.GetContainingNamespace();
				if (ns != null)
				{
					SearchNamespaceReferences(progressIndicator);
				}

				docs.AddElements((IUsingNamespaceDirective []) myUsedUsings.ToArray(typeof(IUsingNamespaceDirective)));
				docs.AddElements((IUsingNamespaceDirective []) myUnusedUsings.ToArray(typeof(IUsingNamespaceDirective)));
			}
			else if (myElementToMove.GetContainingNamespace() != null)
			{
				SearchUsedUsingsInDocuments(docs);
			}

			// Adds collected documents not already listed, keyed by project item, after the
			// declaration documents.
			foreach (IDocument collectedDocument in docs.GetDocuments())
			{
				if (!documentHashtable.ContainsKey(collectedDocument.ProjectItem))
				{
					documentHashtable[collectedDocument.ProjectItem] = collectedDocument;
					documentsList.Add(collectedDocument);
				}
			}
			myDocuments = (IDocument[]) documentsList.ToArray(typeof(IDocument));
		}

		private void SearchUsedUsingsInDocuments(DocumentCollectionUtil.Documents documents)
		{
			foreach (IDocument document in documents.GetDocuments())
			{
				IProjectItem projectItem = document.ProjectItem;
				IFile file = myElementToMove.GetManager().GetPsiFile(projectItem);
				
				CheckUsingResolver resolver = new CheckUsingResolver(myElementToMove.GetContainingNamespace());
				resolver.ProcessFile(file);
				myUsedUsings.AddRange(resolver.GetUsedUsings());
			}
		}

		private INamespaceDeclaration CreateNamespaceDeclaration(IFile file, string name,
			INamespaceDeclaration ownerNamespaceDeclaration)
		{
			INamespaceDeclaration namespaceDeclaration = null;
			string restOfNameToCreate = name;
			string nameWithoutExistingParts = "";
			// Strips trailing segments until an existing declaration matches, accumulating the
			// stripped part. Example: for "A.B.C" in a file declaring only "A", "C" and then "B.C"
			// are accumulated, and "B.C" is nested inside A. If the match is the owner declaration
			// and holds only this type, the owner is renamed to the full name instead.
			do
			{
				namespaceDeclaration = GetNamespaceDeclaration(file, restOfNameToCreate);
				if (namespaceDeclaration != null)
				{
					if (namespaceDeclaration.Equals(ownerNamespaceDeclaration) &&
						ownerNamespaceDeclaration.TypeDeclarations.Length == 1)
					{
						string namespaceName =
							StringUtil.MakeFQName(namespaceDeclaration.DeclaredName, nameWithoutExistingParts);
						SetNamespaceName(namespaceDeclaration, namespaceName);
						nameWithoutExistingParts = "";
					}
					break;
				}
				else
				{
					nameWithoutExistingParts =
						StringUtil.MakeFQName(
							StringUtil.SplitName(restOfNameToCreate, out restOfNameToCreate),
						nameWithoutExistingParts);
				}
			} while (restOfNameToCreate != null && restOfNameToCreate.Length != 0);

			if (namespaceDeclaration != null)
			{
				if (nameWithoutExistingParts.Length > 0)
				{
					INamespaceDeclaration newNamespaceDeclaration = file.GetManager().ElementFactory.
						CreateNamespaceDeclaration(nameWithoutExistingParts);
					return namespaceDeclaration.AddNamespaceDeclarationAfter(newNamespaceDeclaration, null);
				}
				else
				{
					return namespaceDeclaration;
				}
			}
			else if (ownerNamespaceDeclaration != null && ownerNamespaceDeclaration.TypeDeclarations.Length == 1)
			{
				SetNamespaceName(ownerNamespaceDeclaration, name);
				return ownerNamespaceDeclaration;
			}
			else
			{
				namespaceDeclaration = file.GetManager().ElementFactory.CreateNamespaceDeclaration(name);
				return file.AddNamespaceDeclarationBefore(namespaceDeclaration, ownerNamespaceDeclaration);
			}
		}

		/// <summary>
		/// Binds all unqualified references, records each one's target, renames, and then rebinds
		/// still-valid pairs. This way names that resolved through the old enclosing namespace
		/// still point at the same elements.
		/// </summary>
		private static void SetNamespaceName(INamespaceDeclaration namespaceDeclaration, string fqName)
		{
			// resolving to restore all referenced names after refactoring
			new AllNonQualifiedReferencesResolver().ProcessFile(namespaceDeclaration.GetContainingFile());
			ReferenceCollector referenceCollector = new ReferenceCollector();
			namespaceDeclaration.ProcessDescendants(referenceCollector);

			namespaceDeclaration.SetQualifiedName(fqName);

			// restoring bindings of namespaces
			referenceCollector.RestoreBindings();
		}

		private INamespaceDeclaration GetNamespaceDeclaration(IFile file, string name)
		{
			// Depth-first search returning the first declaration whose qualified name equals name.
			foreach (INamespaceDeclaration namespaceDeclaration in file.NamespaceDeclarations)
			{
				INamespaceDeclaration equalNamespaceDeclaration = GetNamespaceDeclaration(namespaceDeclaration, name);
				if (equalNamespaceDeclaration != null)
				{
					return equalNamespaceDeclaration;
				}
			}
			return null;
		}

		private INamespaceDeclaration GetNamespaceDeclaration(INamespaceDeclaration namespaceDeclaration, string name)
		{
			if (namespaceDeclaration.QualifiedName.Equals(name))
			{
				return namespaceDeclaration;
			}
			foreach (INamespaceDeclaration subNamespaceDecl in namespaceDeclaration.NamespaceDeclarations)
			{
				INamespaceDeclaration equalInSubNamespaceDecl = GetNamespaceDeclaration(subNamespaceDecl, name);
				if (equalInSubNamespaceDecl != null)
				{
					return equalInSubNamespaceDecl;
				}
			}
			return null;
		}

		private ITypeDeclaration MoveDeclaration(ITypeDeclaration declaration)
		{
			IFile file = declaration.GetContainingFile();
			INamespaceDeclaration namespaceDeclaration = declaration.GetContainingNamespaceDeclaration();
			ITypeAndNamespaceHolder declarationHolder = null;
			// An empty target name places the type directly in the file, in the global namespace.
			if (myNamespaceName.Equals(string.Empty))
			{
				declarationHolder = file;
			}
			else
			{
				declarationHolder = CreateNamespaceDeclaration(file, myNamespaceName, namespaceDeclaration);
			}

			// When the holder is the current namespace declaration, for example one renamed in
			// place, the declaration is already where it belongs.
			if (declarationHolder == namespaceDeclaration)
			{
				return declaration;
			}

			ITypeDeclaration newTypeDeclaration = declarationHolder.AddTypeDeclarationAfter(declaration, null);

			// The copy is added before the original is removed. A namespace declaration left with
			// no types and no nested namespaces is removed from its parent holder.
			if (namespaceDeclaration != null)
			{
				namespaceDeclaration.RemoveTypeDeclaration(declaration);
				if (namespaceDeclaration.TypeDeclarations.Length == 0 && namespaceDeclaration.NamespaceDeclarations.Length == 0)
				{
					ITypeAndNamespaceHolder parentDeclarationHolder = namespaceDeclaration.ContainingTypeAndNamespaceHolder;
					if (parentDeclarationHolder != null)
					{
						parentDeclarationHolder.RemoveNamespaceDeclaration(namespaceDeclaration);
					}
				}
			}
			else
			{
				file.RemoveTypeDeclaration(declaration);
			}

			return newTypeDeclaration;
		}

		/// <summary>
		/// Records every unqualified, resolvable reference under an element together with its
		/// target, keyed by reference, so RestoreBindings can rebind each valid pair after a
		/// rename.
		/// </summary>
		private class ReferenceCollector : IRecursiveElementProcessor
		{
			private ListDictionary myReferences = new ListDictionary();

			public void RestoreBindings()
			{
				foreach (DictionaryEntry entry in myReferences)
				{
					IReference reference = (IReference) entry.Key;
					IDeclaredElement element = (IDeclaredElement) entry.Value;
					if (reference.IsValid() && element.IsValid())
					{
						reference.BindTo(element);
					}
				}
			}

			public bool InteriorShouldBeProcessed(IElement element)
			{
				return true;
			}

			public bool ProcessingIsFinished
			{
				get { return false; }
			}

			public void ProcessBeforeInterior(IElement element)
			{
				IReference[] references = element.GetReferences();
				foreach (IReference reference in references)
				{
					IQualifiableReference qualifiableReference = reference as IQualifiableReference;
					if (qualifiableReference != null && !qualifiableReference.IsQualified())
					{
						IDeclaredElement resolvedTo = reference.Resolve();
						if (resolvedTo != null)
						{
							myReferences.Add(reference, resolvedTo);
						}
					}
				}
			}

			public void ProcessAfterInterior(IElement element)
			{
			}
		}

		/// <summary>
		/// Candidates are namespace usings whose imported name, or one of its qualifier prefixes,
		/// resolves to myNamespace. Used ones are those through which a type reference was found;
		/// EvaluateAllUsings must run before the base pass so both sets refer to the same file.
		/// </summary>
		private class CheckUsingResolver : AllNonQualifiedReferencesResolver
		{
			private INamespace myNamespace;
			private HashSet myUsedUsings = new HashSet();
			private HashSet myCandidateUsings = new HashSet();

			public CheckUsingResolver(INamespace ns)
			{
				myNamespace = ns;
			}

			public override void ProcessFile(IFile file)
			{
				EvaluateAllUsings(file);
				base.ProcessFile(file);
			}

			public ArrayList GetUnusedUsingDirectives()
			{
				ArrayList unused = new ArrayList(myCandidateUsings);
				foreach (IUsingDirective usingDirective in myUsedUsings)
				{
					unused.Remove(usingDirective);
				}
				return unused;
			}

			public ICollection GetUsedUsings()
			{
				return myUsedUsings;
			}

			protected override void VisitQualifiableReference(IQualifiableReference reference)
			{
				base.VisitQualifiableReference(reference);

				ITypeElement typeElement = reference.Resolve() as ITypeElement;
				if (typeElement != null)
				{
					ISymbolTable currentSymbolTable = Symbols;
					IInternalReference internalReference = reference as IInternalReference;
					if (internalReference != null)
					{
						// Internal references resolve against their own adapted symbol table, so
						// it is used here as well.
						currentSymbolTable = internalReference.AdaptedSymbolTable(currentSymbolTable);
					}

					// The first symbol with the resolved type as its element identifies the using
					// it came through; only namespace usings are recorded.
					foreach (ISymbolInfo symbolInfo in currentSymbolTable.GetAllSymbolInfos(reference.GetName()))
					{
						if (symbolInfo.GetDeclaredElement() == typeElement)
						{
							IUsingNamespaceDirective usingNamespaceDirective = symbolInfo.Using as IUsingNamespaceDirective;
							if (usingNamespaceDirective != null)
								myUsedUsings.Add(usingNamespaceDirective);
							break;
						}
					}
				}
			}


			private void EvaluateAllUsings(ITypeAndNamespaceHolder holder)
			{
				foreach (IUsingDirective usingDirective in holder.Imports)
				{
					IUsingNamespaceDirective namespaceDirective = usingDirective as IUsingNamespaceDirective;
					if (namespaceDirective != null)
					{
						IReferenceName referenceName = namespaceDirective.ImportedNamespace;
						while (referenceName != null)
						{
							if (referenceName.Reference.Resolve() == myNamespace)
							{
								myCandidateUsings.Add(usingDirective);
								break;
							}
							referenceName = referenceName.Qualifier;
						}
					}
	
				}
	
				foreach (INamespaceDeclaration namespaceDeclaration in holder.NamespaceDeclarations)
				{
					EvaluateAllUsings(namespaceDeclaration);
				}
			}
		}
	}

	/// <summary>
	/// Reports a name clash at the destination; no conflict is resolvable, so
	/// FixResolveableConflicts does nothing.
	/// </summary>
	public class MoveTypeElementConflictSearcher : IConflictSearcher
	{
		private MoveRefactoring myMoveRefactoring;
		private ArrayList myNonResolveableConflicts;

		public MoveTypeElementConflictSearcher(MoveRefactoring moveRefactoring)
		{
			myMoveRefactoring = moveRefactoring;
		}

		public IConflict [] NonResolveableConflicts
		{
			get
			{
				// The list is created by SearchConflicts.
				return (IConflict[]) myNonResolveableConflicts.ToArray(typeof(IConflict));
			}
		}

		public void FixResolveableConflicts()
		{
		}

		public void SearchConflicts()
		{
			myNonResolveableConflicts = new ArrayList();
			// Moving Foo to "X.Y" looks up "X.Y.Foo" in the solution-wide cache; any element found
			// there is reported as a conflict.
			string newFullName = StringUtil.MakeFQName(myMoveRefactoring.NamespaceName, myMoveRefactoring.ElementToMove.ShortName);
			PsiManager manager = myMoveRefactoring.ElementToMove.GetManager();
			IDeclarationsCache cache = manager.GetDeclarationsCache(
				DeclarationsCacheScope.SolutionScope(manager.Solution, true));
			IDeclaredElementInfo elementInfo = (IDeclaredElementInfo) cache[newFullName];
			if (elementInfo != null)
				myNonResolveableConflicts.Add(
					new ConflictWithDeclaredElement(elementInfo.GetDeclaredElement()));
		}
	}
}
