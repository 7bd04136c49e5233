/*
 * Renames a namespace to a new qualified name, which may be dotted. The constructor does all the
 * lookups before any edit: it checks the name, refuses namespaces with non-source members, records
 * the namespace's declarations, collects its usages through the solution finder, and works out the
 * documents touched. Execute then rewrites each declaration through ProcessDeclaration, which may
 * rename, split, lift or remove nesting. After that it binds every recorded reference to the
 * namespace found under the new name. Conflicts are checked by a NamespaceRenameConflictSearcher
 * given the full new name.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;

using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;


namespace MelbeTra
{
	public class RenameNamespaceRefactoring : IRenameRefactoring
	{
		public RenameNamespaceRefactoring(INamespace ns, string newName, IProgressIndicator pi)
		{
			// The check accepts namespace-or-type names, so a dotted new name such as "A.B" is
			// allowed here.
			if (!ValidityChecker.IsValidNamespaceOrTypeName(newName))
			{
				throw new InvalidNameException();
			}

			if (ns.HasNonSourceMembers)
			{
				throw new CannotRenameNamespaceWithNonSourceMembersException();
			}

			myNamespace = ns;
			myDeclarations = ns.GetDeclarations();
			myNewName = newName;

			SearchReferences(pi);

		    
			// Must run after SearchReferences, because the document list is built from
			// myReferences as well as from the declarations.
			myDocuments = GetDocumentsInternal();
		}

		public IConflictSearcher GetConflictSearcher()
		{
			// myNewName is already a full qualified name, so it goes to the constructor that takes
			// one directly.
			return new NamespaceRenameConflictSearcher(myNewName, myNamespace);
		}

		private void SearchReferences( IProgressIndicator pi )
		{
			FindResultConsumer consumer = new FindResultConsumer();
			SearchPattern flags = SearchPattern.FIND_USAGES;
			
			ISolution solution = myNamespace.GetManager().Solution;
			SearchAction finder = new SearchAction(PsiManager.GetInstance(solution).Finder,
				myNamespace, consumer, flags);

			finder.Task.Invoke( pi );

			IDeclaration[] declarations = myNamespace.GetDeclarations();

			IReference[] references = (IReference[]) consumer.GetResults(typeof (IReference));

			foreach (IReference reference in references)
			{
                //bugfix: [ 698774 ] F2 crush on invalid alias resolving 
                // don't know now, how to test reference.GetElement().IsValid() is better
                reference.GetElement();
                
				myReferences.Add(reference);
			}
		}

		/// <summary>
		/// Works out how much of this declaration's own name to change, given where it sits inside
		/// the full old name. Example: old "A.B.C", new "A.X.Y", and a declaration "B.C" nested in
		/// "namespace A". Here affectedNamespaceFrom is 1, the appendix is "X.Y", and the leading
		/// "A" is unchanged. The split branch therefore wraps the declaration in a new "namespace
		/// X" and renames it to "Y". The method returns the declaration that now stands for the
		/// renamed part.
		/// </summary>
		private INamespaceDeclaration ProcessDeclaration(INamespaceDeclaration namespaceDeclaration)
		{
			string[] myNamespaceParts = StringUtil.FullySplitFQName(myNamespace.QualifiedName);
			string[] currentParts = StringUtil.FullySplitFQName(namespaceDeclaration.DeclaredName);
			string[] newParts = StringUtil.FullySplitFQName(myNewName);
			
			int currentPartsLen = currentParts.Length;			
			int myNamespacePartsLen = myNamespaceParts.Length;
		
			// this is index of the first part of the full name that will be affected
			// myNamespacePartsLen >= currentPartsLen
			int affectedNamespaceFrom = myNamespacePartsLen - currentPartsLen;

			string appendix = "";
			// all old pats starting from the first affected will be changed as follows:
			// if new part exists at the current or exact the place where affected part is
			//    affected part will be changed to the new exept 
			//    when intersection occurs. 
			// otherwise
			//    affected part will be just deleted
			for (int i = affectedNamespaceFrom; i < newParts.Length; i++)
			{
				// Collects the new parts from the affected index onward; when the new name has no
				// part at that index the appendix stays empty.
				string part = newParts[i];

                appendix = StringUtil.MakeFQName( appendix, part );
            }

			// Now appendix contains the part of the new name that must
			// be inserted in the beginning		

			// check if namespace have changed or it's just reappended
			bool namespaceChanged = false;
			// A missing new part compares as an empty string, so a new name shorter than the
			// enclosing prefix also counts as a change.
			for (int i = 0; i < affectedNamespaceFrom; i++)
			{
				string first = i < newParts.Length ? newParts[i] : "";
				string second = myNamespaceParts[i];
				if (!first.Equals(second))
				{
					namespaceChanged = true;
					break;
				}
			}

			if (!appendix.Equals(namespaceDeclaration.DeclaredName))
			{
				INamespaceDeclaration containingNamespaceDecl = namespaceDeclaration.GetContainingNamespaceDeclaration();
				IFile file = namespaceDeclaration.GetContainingFile();
				
				// The enclosing namespaces no longer match, so nesting cannot be kept. The old
				// declaration goes to AddNamespaceDeclarationAfter on the file, and the returned
				// declaration gets the full new qualified name. The original is then removed from
				// whatever held it.
				if (namespaceChanged)
				{					
					INamespaceDeclaration newDeclaration = 
						(INamespaceDeclaration)file.AddNamespaceDeclarationAfter(namespaceDeclaration, null);

					newDeclaration.SetQualifiedName(myNewName);

					if (containingNamespaceDecl != null)
                    {
						containingNamespaceDecl.RemoveNamespaceDeclaration(namespaceDeclaration);
                    }
					else
					{
                        file.RemoveNamespaceDeclaration(namespaceDeclaration);
					}

					return newDeclaration;
				}
				else
				{					
					// Length here counts characters, not parts. A single-part appendix of two or
					// more characters also enters this branch, but then no wrapper is created, so
					// only SetName runs and the declaration itself is returned at the end.
					if (containingNamespaceDecl != null && appendix.Length > 1)
					{
                        string[] parts = StringUtil.FullySplitFQName(appendix);

                        INamespaceDeclaration firstDecl = null;
						INamespaceDeclaration prevDecl = null;
                        for (int i = 0; i < parts.Length-1; i++ )
                        {
							INamespaceDeclaration namespaceDecl = namespaceDeclaration.GetManager().ElementFactory.CreateNamespaceDeclaration(parts[i]);
                            if (prevDecl != null)
                            {
                                prevDecl = prevDecl.AddNamespaceDeclarationAfter(namespaceDecl, null);
                            }
							else
							{
								// The first created declaration is kept so it can replace the
								// original in place once the chain of wrappers is built.
								firstDecl = prevDecl = namespaceDecl;
							}
                        }

                        namespaceDeclaration.SetName(parts[parts.Length-1]);

						if (prevDecl != null)
						{
							INamespaceDeclaration created =
								(INamespaceDeclaration)prevDecl.AddNamespaceDeclarationAfter(namespaceDeclaration, null);
	
							namespaceDeclaration.ReplaceBy(firstDecl);
							return created;
						}
					}
					else
					{
						if (appendix.Length > 0)
						{
							// Covers a declaration that sits directly in the file or has a
							// one-character appendix. Example: top-level "A.B" renamed to "A.C"
							// gets qualified name "A.C".
							namespaceDeclaration.SetQualifiedName(appendix);
							return namespaceDeclaration;
						}
                        else
                        {
							// The appendix is empty when the new name ends above this declaration.
							// For example, with "A.B" renamed to "A", the declaration "B" inside
							// "namespace A" is dissolved. Its contents move before it into the
							// enclosing holder, and the enclosing declaration is returned.
							ITypeAndNamespaceHolder holder = containingNamespaceDecl != null ? 
								(ITypeAndNamespaceHolder)containingNamespaceDecl : 
								(ITypeAndNamespaceHolder)file;

							ITopLevelDeclarationsRange range = namespaceDeclaration.GetAllDeclarationsRange();
							if (range != null)
							{
								holder.AddDeclarationsRangeBefore(range, namespaceDeclaration);
							}

                            holder.RemoveNamespaceDeclaration(namespaceDeclaration);
                            return containingNamespaceDecl;
                        }

						
					}
				}				
			}

			return namespaceDeclaration;
		}

		public void Execute()
		{
			// The target namespace is looked up before any declaration is rewritten, and every
			// reference is bound to this one value.
			INamespace namespaceTo = 
				myNamespace.GetManager().GetNamespace(myNewName);

			foreach (INamespaceDeclaration namespaceDeclaration in myDeclarations)
			{
				this.ProcessDeclaration(namespaceDeclaration);
			}

			// References are bound only after all declarations are rewritten; ProcessDeclaration's
			// return value is not used here.
			foreach (IReference reference in myReferences)
			{
				reference.BindTo(namespaceTo);
			} 
		}


		public IDocument[] GetDocuments()
		{
			return myDocuments;
		}		

		/// <summary>
		/// Lists each project item's document once: declaration files come first, then files
		/// holding references whose element is still valid.
		/// </summary>
		private IDocument[] GetDocumentsInternal()
		{
			IDeclaration[] declarations = this.myDeclarations;
			Hashtable documentsHash = new Hashtable();

			ArrayList documentsList = new ArrayList(declarations.Length);
			foreach (IDeclaration declaration in declarations)
			{
				IProjectItem projectItem = declaration.GetContainingFile().ProjectItem;
				IDocument document = Shell.Instance.DocumentManager.GetDocument(projectItem);

				if (!documentsHash.ContainsKey(projectItem))
				{
					documentsHash[projectItem] = document;

					documentsList.Add(document);
				}
			}

			foreach (IReference reference in myReferences)
			{
                IElement referenceElem = reference.GetElement();
                if (referenceElem.IsValid()) // bugfix: [ 698774 ] F2 crush on invalid alias resolving
                {
                    IProjectItem projectItem = referenceElem.GetContainingFile().ProjectItem;
                    IDocument document = Shell.Instance.DocumentManager.GetDocument(projectItem);

                    if (!documentsHash.ContainsKey(projectItem))
                    {
                        documentsHash[projectItem] = document;

                        documentsList.Add(document);
                    }
                }
			}

			return (IDocument[])documentsList.ToArray(typeof(IDocument));
		}


		INamespace myNamespace;
		IDeclaration[] myDeclarations;
		string myNewName;

		IDocument[] myDocuments;

		ArrayList myReferences = new ArrayList();
	}
}
