/*
 * Drives the rename of one or more declared elements. AtomicRename pairs an element with its new
 * name and keeps its old short name. AddRenames validates each rename and collects every usage and
 * declaration to change into a ChangesCollection before anything is edited. For type renames,
 * declarations typed by that type go into a NameChangesCollection that callers get from
 * BuildNameChanges. Execute searches conflicts, then renames all declarations and then all
 * references under a write lock, and finally fixes resolvable conflicts.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.ExpectedTypes;


namespace MelbeTra
{
	public struct AtomicRename
	{
		/// <summary>
		/// OldName is read from the element at construction, so the element must not be null and
		/// the old name stays fixed after the element is renamed.
		/// </summary>
		public AtomicRename(IDeclaredElement declaredElement, string newName)
		{
			myDeclaredElement = declaredElement;
			myNewName = newName;

			myOldName = myDeclaredElement.ShortName;
		}

		public IDeclaredElement DeclaredElement
		{
			get { return myDeclaredElement;}
			set { myDeclaredElement = value; }
		}

		public string OldName
		{
			get { return myOldName; }
		}

		public string NewName
		{
			get { return myNewName; }
		}

        #region Member Data
        IDeclaredElement	myDeclaredElement;
		string				myNewName;
        string				myOldName;
        #endregion
    }

	public class RenameRefactoring : IRenameRefactoring
	{
		public RenameRefactoring(AtomicRename[] renames, ISolution solution, IProgressIndicator pi)
		{
			mySolution = solution;

			AddRenames(renames, pi);
		}

		public AtomicRename[] Renames
		{
			get { return (AtomicRename[])myRenames.ToArray(typeof(AtomicRename)); }
		}

		public ISolution Solution
		{
			get { return mySolution; }
		}

		/// <summary>
		/// Each rename gets one unit of the progress indicator. An exception partway through leaves
		/// the earlier renames and their collected changes in place. The composite conflict
		/// searcher is rebuilt over every rename recorded so far.
		/// </summary>
		public void AddRenames(AtomicRename[] renames, IProgressIndicator pi)
		{
			pi.Start(renames.Length);
			foreach (AtomicRename rename in renames)
			{
                IDeclaredElement element = rename.DeclaredElement;
				TestRename(element);

				// The element checks in TestRename run first, so an element that cannot be renamed
				// is reported before an invalid name.
				if (!LexingService.IsCSharpIdentifier(rename.NewName))
				{
					throw new InvalidNameException();
				}

				myRenames.Add(rename);	

				PopulateChange(rename, new SubProgressIndicator(pi, 1));
			}

			myConflictSearcher = CreateConflictSearcher();
            new ReferenceRenameConflictSearcher( this );

			// Both conflict-searcher fields point to the same composite searcher here.
			myExternalConflictSearcher = myConflictSearcher;
		}

		/// <summary>
		/// Returns false when TestRename throws a RefactoringException; any other exception
		/// propagates to the caller.
		/// </summary>
		public static bool CanRename(IDeclaredElement declaredElement) 
		{
			try
			{
				TestRename(declaredElement);
			}
			catch (RefactoringException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Throws for compiled elements, namespaces with non-source members, indexers and
		/// operators, checked in that order, so only the first matching reason is reported.
		/// </summary>
		private static void TestRename(IDeclaredElement declaredElement)
		{
			// Checks that we does not renaming compiled elements
			if (declaredElement is ICompiledElement)
			{
				throw new LibraryElementException();
			}

			if (declaredElement is INamespace && ((INamespace)declaredElement).HasNonSourceMembers)
			{
				throw new CannotRenameNamespaceWithNonSourceMembersException();
			}

			if (declaredElement is IIndexer)
			{
				throw new CannotRenameIndexerException();
			}

			if (declaredElement is IOperator)
			{
				throw new CannotRenameOperatorException();
			}
		}

		public NameChangesCollection BuildNameChanges()
		{
			return myNameChangesCollection;
		}

		public IConflictSearcher GetConflictSearcher()
		{
			return myExternalConflictSearcher;
		}

		private IConflictSearcher CreateConflictSearcher()
		{
			ArrayList conflictSearchers = new ArrayList();
			foreach (AtomicRename rename in myRenames)
			{
				IConflictSearcher searcher = GetConflictSearcher( rename );
				if (searcher != null)
				{
					conflictSearchers.Add(searcher);
				}
			}

			return new CompositeConflictSearcher((IConflictSearcher[])conflictSearchers.ToArray(typeof(IConflictSearcher)));
		}

		/// <summary>
		/// Type elements are tested before type members, and locals, constants and parameters
		/// before namespaces. The first match decides the searcher. Other element kinds get null,
		/// which CreateConflictSearcher leaves out.
		/// </summary>
		private IConflictSearcher GetConflictSearcher(AtomicRename rename)
		{
			IDeclaredElement element = rename.DeclaredElement;
			if (element is ITypeElement)
			{
				return new TypeRenameConflictSearcher(rename, this);
			}
			else if (element is ILocalVariable || element is ILocalConstant || element is IParameter)
			{
				return new LocalVariableConflictSearcher(rename, this);
			}
			else if (element is INamespace)
			{
				return new NamespaceRenameConflictSearcher(rename, this);
			}
			else if (element is ITypeMember)
			{
				return new TypeMemberRenameConflictSearcher(rename, this);
			}

			return null;
		}


		/// <summary>
		/// The element's own usages and declarations are always registered. Then, stopping at the
		/// first match, a class adds its constructors and destructors, a struct its constructors,
		/// and an overridable member its implementing members. These extra items are added as
		/// declarations only, all under the same new name.
		/// </summary>
		private void PopulateChange(AtomicRename rename, IProgressIndicator pi)
		{
			RegisterReferencesAndDeclarations(rename, mySolution, pi);

			IClass clazz = rename.DeclaredElement as IClass;
			if (clazz != null)
			{
				foreach (IConstructor constructor in clazz.Constructors)
				{
					RegisterDeclarations(new AtomicRename(constructor, rename.NewName));
				}
	            foreach (IDestructor destructor in clazz.Destructors)
	            {
	                RegisterDeclarations(new AtomicRename(destructor, rename.NewName));
	            }
	            return;
			}

			IStruct structure = rename.DeclaredElement as IStruct;
			if (structure != null)
			{
				foreach (IConstructor constructor in structure.Constructors)
				{
					RegisterDeclarations(new AtomicRename(constructor, rename.NewName));
				}
				return;
			}

			IOverridableMember overridable = rename.DeclaredElement as IOverridableMember;
			if (overridable != null)
			{
				FindResultConsumer findResultConsumer = new FindResultConsumer();
                PsiManager.GetInstance(mySolution).Finder.FindImplementingMembers(overridable, 
					rename.DeclaredElement.GetAccessibilityDomain(),
					findResultConsumer, true, 
					NullProgressIndicator.INSTANCE);

				foreach (IDeclaredElement implementingElement in findResultConsumer.GetResults())
                {
					RegisterDeclarations( new AtomicRename(implementingElement, rename.NewName) );                    
				}
				return;
			}
		}

		/// <summary>
		/// Conflicts are searched while references still resolve to the old names. Renaming happens
		/// under a write lock, and resolvable conflicts are fixed only after the edits.
		/// </summary>
		public void Execute()
		{
            myExternalConflictSearcher.SearchConflicts();

			using (WriteLockCookie.Create())
			{
				myChanges.ExecuteRename();
			}		
			
			myExternalConflictSearcher.FixResolveableConflicts();
		}

        internal void RenameInternal()
        {
			myConflictSearcher.SearchConflicts();

			using (WriteLockCookie.Create())
			{
				myChanges.ExecuteRename();
			}

			myConflictSearcher.FixResolveableConflicts();
        }

		public IDocument[] GetDocuments()
		{
			return myChanges.GetDocuments();
		}

		/// <summary>
		/// Null entries from GetDeclarations are skipped; each other declaration becomes one rename
		/// item.
		/// </summary>
		private void RegisterDeclarations(AtomicRename rename)
		{
			IDeclaration[] declarations = rename.DeclaredElement.GetDeclarations();
			foreach (IDeclaration declaration in declarations)
			{
				if (declaration != null)
				{
					myChanges.AddDeclaration(rename, declaration, rename.NewName);
				}
			}
		}

		private void RegisterReferencesAndDeclarations(AtomicRename rename, ISolution solution, IProgressIndicator pi)
		{
			IDeclaredElement declaredElement = rename.DeclaredElement;
			// A rename with no element registers nothing and adds no progress steps.
			if (declaredElement == null)
			{
				return;
			}

			FindResultConsumer consumer = new FindResultConsumer();
			SearchPattern flags = SearchPattern.FIND_USAGES;

			if (declaredElement is IOverridableMember)
			{
				// For overridable members, usages through implementing members are found too,
				// since implementers are renamed along with the member.
				flags |= SearchPattern.FIND_IMPLEMENTORS_USAGES;
			}

			SearchAction finder = new SearchAction(PsiManager.GetInstance(solution).Finder, declaredElement, consumer, flags);

			finder.Task.Invoke( pi );

			IReference[] references = (IReference[]) consumer.GetResults(typeof (IReference));

			foreach (IReference reference in references)
			{
				myChanges.AddReference(reference);

				RegisterDerivedDeclarations(rename, reference);
			}

			RegisterDeclarations(rename);
		}

		/// <summary>
		/// Only applies to type renames whose reference element is an IReferenceName. It gathers
		/// local variables, fields, a property and a parameter declared with that type name. They
		/// go to the name-change collection with the type's old and new names, and SuggestName
		/// there decides what each should be called.
		/// </summary>
		private void RegisterDerivedDeclarations(AtomicRename rename, IReference reference)
		{
			ArrayList all = new ArrayList();
			if (rename.DeclaredElement is ITypeElement)
			{
				IReferenceName name = reference.GetElement() as IReferenceName;
				if (name != null)
				{
					// if it is a type, gather information that may need to be renamed
					ILocalVariableDeclaration[] localVarDecls = LocalVariableDeclarationNavigator.GetByScalarTypeName( name );					
					all.AddRange(localVarDecls);

					IFieldDeclaration[] fieldDecls = FieldDeclarationNavigator.GetByScalarTypeName( name );
					all.AddRange(fieldDecls);

					IPropertyDeclaration propertyDecl = PropertyDeclarationNavigator.GetByScalarTypeName( name );
					if (propertyDecl != null)
						all.Add(propertyDecl);

					IParameterDeclaration parameterDecl = ParameterDeclarationNavigator.GetByScalarTypeName( name );
					if (parameterDecl != null)
						all.Add(parameterDecl);

				}
			}

			foreach (IDeclaration declaration in all)
			{
				myNameChangesCollection.AddDeclaration(rename.OldName, rename.NewName, declaration);
			}
		}
	
		/// <summary>
		/// Only returns suggestions when the caret is on a reference that resolves to the element
		/// and is a reference expression. Each expected type with a non-empty expected name
		/// contributes one suggestion. In every other case the result is an empty array.
		/// </summary>
		static public string[] SuggestNames( IEditor editor, IDeclaredElement element )
		{
			if (editor != null)
			{
				IFileNode file = DataContextUtil.GetSourceFileFromEditor(editor);
				if (file != null)
				{
					IReference reference = ((ITreeNode)file).FindReferenceAt( editor.CaretModel.GetOffset() );
					if (reference != null && reference.Resolve().Equals(element))
					{
						IReferenceExpression refExpression = reference.GetElement() as IReferenceExpression;

						if (refExpression != null)
						{
							ExpectedType[] expectedTypeStrings = ExpectedTypesUtil.GetExpectedTypes( refExpression );

							ArrayList suggestions = new ArrayList();
							for (int i = 0; i < expectedTypeStrings.Length; i ++)
							{
								ExpectedType expectedType = expectedTypeStrings[i];

								string expectedName = expectedType.ExpectedName;
								if (expectedName.Length > 0)
								{
									suggestions.Add( expectedName ); 
								}
							}

							return (string[])suggestions.ToArray(typeof(string));
						}
					}
				}
			}

			return new string[]{ };
		}

		#region Member Data
		ISolution mySolution;
		ChangesCollection myChanges = new ChangesCollection();

		IConflictSearcher myConflictSearcher;
		IConflictSearcher myExternalConflictSearcher;

		ArrayList myDeclarations = new ArrayList();

		ArrayList myRenames = new ArrayList();

		NameChangesCollection myNameChangesCollection = new NameChangesCollection();
		#endregion

		#region Nested type: ChangesCollection

		/// <summary>
		/// Keeps declaration and reference items in separate lists so that ExecuteRename can rename
		/// all declarations before any reference is rebound.
		/// </summary>
		class ChangesCollection
		{
			public void AddReference(IReference reference)
			{
				myReferences.Add(new ReferenceRenameItem(reference));
			}

			public void AddDeclaration(AtomicRename rename, IDeclaration declaration, string newName)
			{
				myDeclarations.Add(new DeclarationRenameItem(rename, declaration, newName));
			}

			public IDocument[] GetDocuments()
			{
				// Lists each project item's document once, with declaration documents ahead of
				// reference documents.
				Hashtable documentHash = new Hashtable( myDeclarations.Count + myReferences.Count );
				ArrayList documentList = new ArrayList();
				foreach (IRenameItem item in myDeclarations)							
				{
					IProjectItem projectItem = item.Document.ProjectItem;
					if (!documentHash.ContainsKey(projectItem))
					{
						documentHash[projectItem] = item.Document;
						documentList.Add(item.Document);
					}
				}

				foreach (IRenameItem item in myReferences)							
				{
					IProjectItem projectItem = item.Document.ProjectItem;
					if (!documentHash.ContainsKey(projectItem))
					{
						documentHash[projectItem] = item.Document;
						documentList.Add(item.Document);
					}
				}

				return (IDocument[])documentList.ToArray(typeof(IDocument));
			}

			public void ExecuteRename()
			{
				foreach (IRenameItem item in myDeclarations)
				{
					item.Rename();
				}

				foreach (IRenameItem item in myReferences)
				{
					item.Rename();
				}
			}

			ArrayList		myDeclarations = new ArrayList();
			ArrayList		myReferences = new ArrayList();


			interface IRenameItem
			{
				void Rename();
				IDocument Document { get; }
			}

			#region ReferenceRenameItem class

			class ReferenceRenameItem : IRenameItem
			{
				public ReferenceRenameItem(IReference reference)
				{
					myReference = reference;
					// The target is resolved when the item is created, before any declaration is
					// renamed, so Rename later binds to the element captured at that point.
					myResolved = myReference.Resolve();
				}

				public void Rename()
				{
					// BindTo may return a different reference, so the field is replaced and
					// Document then looks at the rebound reference.
					myReference = myReference.BindTo(myResolved);
				}

				public IDocument Document
				{
					get
					{
						IProjectItem projectItem = myReference.GetElement().GetContainingFile().ProjectItem;
						return Shell.Instance.DocumentManager.GetDocument(projectItem);
					}
				}

				IReference			myReference;
				IDeclaredElement	myResolved;
			}
			#endregion

			#region DeclarationRenameItem class

			class DeclarationRenameItem : IRenameItem
			{
				public DeclarationRenameItem(AtomicRename atomicRename, IDeclaration declaration, string newName)
				{
					myDeclaration = declaration;
					myNewName = newName;
					myAtomicRename = atomicRename;
				}

				public void Rename()
				{
					myDeclaration.SetName(myNewName);
					// After SetName the declaration's element is read again. Because AtomicRename
					// is a struct, this updates only the copy stored in this item.
					myAtomicRename.DeclaredElement = myDeclaration.DeclaredElement;
				}

				public IDocument Document
				{
					get
					{
						IProjectItem projectItem = myDeclaration.GetContainingFile().ProjectItem;
						
						return Shell.Instance.DocumentManager.GetDocument(projectItem);
					}
				}
				
				IDeclaration		myDeclaration;
				string myNewName;
				AtomicRename		myAtomicRename;
			}
			#endregion
		}

		#endregion
	}
}
