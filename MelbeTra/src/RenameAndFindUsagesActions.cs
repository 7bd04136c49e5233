/*
 * Provides the editor actions for renaming, finding usages and highlighting usages of the declared
 * element taken from an action's data context. RenameAction renames a local, constant or parameter
 * in place when an editor is open. Otherwise it hands a RenameRefactoringProcess to the
 * refactoring processor, and that process asks for the new name, builds the refactoring in a
 * progress window under a read lock, applies it, and offers to rename matching source files.
 * FindUsagesAction gets the elements, pattern and domain from an overridable GetSearchInfo, which
 * AdvancedFindUsagesAction fills from a dialog; it then runs the search in a progress window and
 * either jumps to a single result or shows all results in the find window. HighlightUsagesAction
 * passes the element and editor to UsageHighlightingHandler.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using EnvDTE;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Util;
using MelbeTra;

using Action=JetBrains.MelbeTra.Actions.Action;
using Console=System.Console;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Lexing;

namespace MelbeTra
{
	public sealed class RefactoringProcessUtil
	{
		private RefactoringProcessUtil()
		{
		}

		/// <summary>
		/// Lets the user move a refactoring from an overriding or implementing member to the base
		/// member it derives from, replacing the element through the ref parameter. With exactly
		/// one root super member whose type is not compiled, Yes swaps in that root, No keeps the
		/// element and Cancel returns false. With several roots it shows a stop message and returns
		/// false. Non-members, members with no roots, and a single root in a compiled type return
		/// true with the element unchanged.
		/// </summary>
		public static bool CheckInheritance(ref IDeclaredElement declaredElement, string caption)
		{
			// Null for elements that are not overridable, so they take the same path as members
			// with no roots.
			IOverridableMember[] rootSuperMembers = declaredElement is IOverridableMember ? ((IOverridableMember) declaredElement).GetRootSuperMembers(true) : null;
			if (rootSuperMembers != null && rootSuperMembers.Length > 0)
			{
				string name = DeclaredElementPresenter.KIND_PRESENTER.Format(declaredElement);
				if (rootSuperMembers.Length == 1)
				{
					IDeclaredElement baseMember = rootSuperMembers[0].GetContainingType();
					// A base type that is a compiled element gets no prompt, so the caller goes on
					// with the original member.
					if (!(baseMember is ICompiledElement))
					{
						string text = ResourcesMessages.GetRefactorOverriden(StringUtil.Capitalize(ActionUtil.Format(declaredElement)), baseMember is IInterface ? Messages.GetMessage("IDS_ACTION_RENAME_IMPLEMENTS") : Messages.GetMessage("IDS_ACTION_RENAME_OVERRIDES"), name, ActionUtil.QUOTED_KIND_NAME_PRESENTER.Format(baseMember), name, DeclaredElementPresenter.FROMKIND_PRESENTER.Format(baseMember));
						// Only Cancel aborts; No leaves the switch without changing the element.
						switch (WindowUtil.ShowMessageBox(text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
						{
							case DialogResult.Cancel:
								return false;
							case DialogResult.Yes:
								declaredElement = rootSuperMembers[0];
								break;
						}
					}
				}
				else
				{
					// Several roots cannot be offered as one choice, so the refactoring is refused
					// outright.
					string text = ResourcesMessages.GetChangeSignatureOverridenMulti(StringUtil.Capitalize(ActionUtil.Format(declaredElement)));
					WindowUtil.ShowMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
				}
			}
			return true;
		}
	}

	#region RenameAction

	internal class RenameAction : Action
	{
		public override string Description
		{
			get { return Messages.GetMessage("IDS_ACTION_RENAME"); }
		}

		/// <summary>
		/// A fresh, uninitialized process is built only so the processor can ask it about
		/// availability.
		/// </summary>
		public override bool IsAvailable(IDataContext context)
		{
			RefactoringProcess process = new RenameRefactoringProcess();
			return RefactoringProcessor.Instance.IsAvailable(process, context);
		}

		public override void Execute(IDataContext invocationContext)
		{
			IDeclaredElement declaredElement = (IDeclaredElement) invocationContext.GetData("psiDeclaredElement");
			// Locals, constants and parameters are renamed in place only when an editor is
			// present; without one they fall through to the dialog-based process below.
			if (declaredElement is ILocalVariable || declaredElement is ILocalConstant || declaredElement is IParameter)
			{
				IEditor editor = (IEditor) invocationContext.GetData("editor");
				if (editor != null)
				{
					new InlineRename(editor, (IVariable) declaredElement).Execute();
					return;
				}
			}
			RefactoringProcess process = new RenameRefactoringProcess();
			RefactoringProcessor.Instance.ExecuteRefactoring(process, invocationContext);
		}
	}

	#endregion

	#region RenameRefactoringProcess

	/// <summary>
	/// Initialize must succeed before GetDocumentsToModify and Execute run, since both read the
	/// refactoring that Initialize stores.
	/// </summary>
	public class RenameRefactoringProcess : RefactoringProcess
	{
		/// <summary>
		/// Wraps AddRenames as a progress task and holds a read lock while it runs; the task's
		/// result is always null because the work goes into the refactoring it was given.
		/// </summary>
		private class RenameAdder
		{
			AtomicRename[] myAtomicRenames;
			RenameRefactoring myRenameRefactoring;

			public RenameAdder(AtomicRename[] atomicRenames, RenameRefactoring renameRefactoring)
			{
				myAtomicRenames = atomicRenames;
				myRenameRefactoring = renameRefactoring;
			}

			public object Execute(IProgressIndicator pi)
			{
				// The finally block releases the lock even when the work throws or is cancelled.
				ReadLockCookie readLock = ReadLockCookie.Create();
				try
				{
					myRenameRefactoring.AddRenames(myAtomicRenames, pi);
				}
				finally
				{
					readLock.Dispose();
				}

				return null;
			}
		}

		/// <summary>
		/// Builds the refactoring as a progress task. Three known refusals become a stop message
		/// and a null result, which Initialize treats as failure; any other exception passes
		/// through after the lock is released.
		/// </summary>
		private class RenameRefactoringInitializer
		{
			AtomicRename[] myAtomicRenames;
			ISolution mySolution;

			public RenameRefactoringInitializer(AtomicRename[] atomicRenames, ISolution solution)
			{
				myAtomicRenames = atomicRenames;
				mySolution = solution;
			}

			public object Execute(IProgressIndicator pi)
			{
				ReadLockCookie readLock = ReadLockCookie.Create();
				try
				{
					return new RenameRefactoring(myAtomicRenames, mySolution, pi);
				}
				catch (InvalidNameException)
				{
					// The message names only the first atomic rename; Initialize always passes
					// exactly one.
					WindowUtil.ShowMessageBox(string.Format(Messages.GetMessage("IDS_ACTION_RENAME_NOTVALID"), myAtomicRenames[0].NewName), "Cannot Rename", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return null;
				}
				catch (LibraryElementException)
				{
					string text = Messages.GetMessage("IDS_ACTION_RENAME_LIBRARY");
					WindowUtil.ShowMessageBox(string.Format(text, StringUtil.Capitalize(DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myAtomicRenames[0].DeclaredElement))), "Cannot Rename", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return null;
				}
				catch (CannotRenameIndexerException)
				{
					WindowUtil.ShowMessageBox(Messages.GetMessage("IDS_ACTION_RENAME_INDEXER"), "Cannot Rename", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return null;
				}
				finally
				{
					readLock.Dispose();
				}
			}
		}

		/// <summary>
		/// Namespace counterpart of the initializer above, with its single refusal turned into a
		/// message and null.
		/// </summary>
		private class RenameNamespaceRefactoringInitializer
		{
			INamespace myNamespace;
			string myNewName;

			public RenameNamespaceRefactoringInitializer(INamespace ns, string newName)
			{
				myNamespace = ns;
				myNewName = newName;
			}

			public object Execute(IProgressIndicator pi)
			{
				ReadLockCookie readLock = ReadLockCookie.Create();
				try
				{
					return new RenameNamespaceRefactoring(myNamespace, myNewName, pi);
				}
				catch (CannotRenameNamespaceWithNonSourceMembersException)
				{
					string text = Messages.GetMessage("IDS_ACTION_RENAME_NAMESPACE");
					WindowUtil.ShowMessageBox(string.Format(text, StringUtil.Capitalize(DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myNamespace))), "Cannot Rename", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return null;
				}
				finally
				{
					readLock.Dispose();
				}
			}
		}

		/// <summary>
		/// Null until Initialize builds it. Execute asserts that it is set, and GetConflictSearcher
		/// returns null while it is unset.
		/// </summary>
		IRenameRefactoring myRenameRefactoring;
		/// <summary>
		/// Set by Initialize; Execute uses the element and new name to find and rename matching
		/// files.
		/// </summary>
		IDeclaredElement myDeclaredElement;
		string myNewName;
		IEditor myEditor;
		bool myRenameParameterOverrides;

		public bool RenameParameterOverrides
		{
			set { myRenameParameterOverrides = value; }
			get { return myRenameParameterOverrides; }
		}
		
		public RenameRefactoringProcess()
		{
		}

		/// <summary>
		/// Asks for the new name, then builds the refactoring under a progress window: a namespace
		/// with its own refactoring, any other element as one atomic rename. False when the user
		/// cancels either step or the rename is refused (the initializer has said why).
		/// </summary>
		public override bool Initialize(IDataContext context)
		{
			myDeclaredElement = (IDeclaredElement) context.GetData("psiDeclaredElement");
			myEditor = (IEditor) context.GetData("editor");
			ISolution solution = (ISolution) context.GetData("solution");

			using (RenameDialog dialog = new RenameDialog(myDeclaredElement))
			{
				if (dialog.ShowDialog(UIManager.Instance.GetMainWindow()) != DialogResult.OK)
					return false;
				myNewName = dialog.NewName;
			}

			TaskWithProgress task;
			INamespace ns = myDeclaredElement as INamespace;
			// Namespaces need their own refactoring type, so they are split off before the generic
			// atomic rename.
			if (ns != null)
				task = new TaskWithProgress(new RenameNamespaceRefactoringInitializer(ns, myNewName).Execute);
			else
				task = new TaskWithProgress(new RenameRefactoringInitializer(new AtomicRename[] {new AtomicRename(myDeclaredElement, myNewName)}, solution).Execute);

			using (ProgressWindow progress = new ProgressWindow(true))
			{
				bool cancelled;
				// ExecuteTask returns the initializer's object result; a refused rename comes back
				// as null and the cast lets null through.
				myRenameRefactoring = (IRenameRefactoring) progress.ExecuteTask(task, "Initializing", out cancelled);
				return !cancelled && myRenameRefactoring != null;
			}
		}

		/// <summary>
		/// The undo name is built from the element's kind and name, so it needs the element that
		/// Initialize stored.
		/// </summary>
		public override string PresentableName
		{
			get { return ResourcesMessages.GetActionRenameUndo(DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myDeclaredElement)); }
		}

		public override IDocument[] GetDocumentsToModify()
		{
			return myRenameRefactoring.GetDocuments();
		}

		public override bool HandleContextChange()
		{
			return false;
		}

		public override void Execute()
		{
			Logger.Assert(myRenameRefactoring != null);

			// The short name is read before the refactoring runs, so the file comparison below
			// uses the name from before the rename.
			string filename = myDeclaredElement.ShortName;
			myRenameRefactoring.Execute();

			// rename the file if class, struct, enum, or interface
			if (myDeclaredElement is IClass || myDeclaredElement is IStruct || myDeclaredElement is IEnum || myDeclaredElement is IInterface)
			{
				// The set holds each document once, so a type with several partial declarations in
				// one file gives only one prompt for that file.
				HashSet documentSet = new HashSet();
				IDeclaration[] decl = myDeclaredElement.GetDeclarations();
				foreach(IDeclaration declaration in decl)
				{
					documentSet.Add(JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(((IElement) declaration).GetContainingFile().ProjectItem));
				}

				foreach(IDocument document in documentSet)
				{
					String location = document.ProjectItem.Location;
					// Exact comparison of the file name without its extension: for old name Foo,
					// "Foo.cs" matches, while "Foo.Designer.cs" gives "Foo.Designer" and is
					// skipped.
					if (Path.GetFileNameWithoutExtension(location) == filename)
					{
						String oldFilename = Path.GetFileName(location);
						// Only the last extension is kept: renaming Foo to Bar turns "Foo.cs" into
						// "Bar.cs".
						String newFilename = myNewName + Path.GetExtension(oldFilename);
						String message = String.Format (Messages.GetMessage("IDS_ACTION_RENAME_RENAMEFILE"), oldFilename, Path.GetDirectoryName(location), newFilename);
						if( MessageBox.Show ( message, "Rename File", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
						{
							document.ProjectItem.Rename (newFilename);
						}
					}
				}
			}
		}

		/// <summary>
		/// The null checks come first because the variable check calls GetDeclarations on the
		/// element.
		/// </summary>
		public override bool IsAvailable(IDataContext context)
		{
			IDeclaredElement declaredElement = (IDeclaredElement) context.GetData("psiDeclaredElement");
			ISolution solution = (ISolution) context.GetData("solution");
			if (declaredElement == null) return false;
			if (solution == null) return false;
			// A variable with no declarations is refused before the refactoring's own CanRename
			// check is asked.
			if (declaredElement is IVariable && declaredElement.GetDeclarations().Length == 0) return false;

			return RenameRefactoring.CanRename(declaredElement);
		}

		public override IConflictSearcher GetConflictSearcher()
		{
			if (myRenameRefactoring == null) return null;
			return myRenameRefactoring.GetConflictSearcher();
		}
	}

	#endregion

	#region FindUsagesAction

	public class FindUsagesAction : Action
	{
		/// <summary>
		/// Carries what a search needs; the advanced action may leave SearchDomain null, and
		/// Execute then falls back to the accessibility domain alone.
		/// </summary>
		protected class SearchInfo
		{
			public IDeclaredElement[] ElementsToSearch;
			public SearchPattern SearchPattern;
			public ISearchDomain SearchDomain;

			public SearchInfo(IDeclaredElement[] elementsToSearch, SearchPattern searchPattern, ISearchDomain searchDomain)
			{
				ElementsToSearch = elementsToSearch;
				SearchPattern = searchPattern;
				SearchDomain = searchDomain;
			}
		}

		public static string GetDescription(IDeclaredElement declaredElement)
		{
			return StringUtil.Capitalize(ActionUtil.Format(declaredElement));
		}

		public override string Description
		{
			get { return Messages.GetMessage("IDS_ACTION_FIND_USAGES"); }
		}

		protected virtual SearchInfo GetSearchInfo(IDeclaredElement declaredElement, IDataContext invocationContext)
		{
			ISolution solution = (ISolution) invocationContext.GetData("solution");
			// Default scope is the element's accessibility domain within the whole solution, with
			// libraries left out (the false argument matches the DoSearchInLibraries flag the
			// advanced action passes).
			ISearchDomain searchDomain = SearchDomainFactory.CreateIntersectionDomain(declaredElement.GetAccessibilityDomain(), SearchDomainFactory.CreateSearchDomain(solution, false));
			return new SearchInfo(new IDeclaredElement[] { declaredElement }, SearchPattern.REFERENCES | SearchPattern.ALLINDEXED, searchDomain);
		}

		public override bool IsAvailable(IDataContext context)
		{
			return (IDeclaredElement) context.GetData("psiDeclaredElement") != null;
		}

		public override void Execute(IDataContext invocationContext)
		{
			TipsManager.Instance.FeatureIsUsed("FindUsages");

			IDeclaredElement declaredElement = ActionUtil.GetSearchTarget(invocationContext);
			if (declaredElement == null) return;
			// The solution is taken from the element's own manager, not from the data context.
			ISolution solution = declaredElement.GetManager().Solution;
			IFinder finder = PsiManager.GetInstance(solution).Finder;

			// Overrides can return null when the user cancels, which ends the action before any
			// search runs.
			SearchInfo searchInfo = GetSearchInfo(declaredElement, invocationContext);
			if (searchInfo == null) return;

			ISearchDomain searchDomain = searchInfo.SearchDomain;
			UsagesSearch usagesSearch = null;

			SearchPattern searchPattern = searchInfo.SearchPattern;
			IDeclaredElement[] elementsToSearch = searchInfo.ElementsToSearch;

			//	check if user wants to search in inheritors also
			if (declaredElement is IParameter)
			{
				// Only parameters of overridable invocables can have usages in inheritors.
				IOverridableMember overridable = ((IParameter) declaredElement).ContainingInvocable as IOverridableMember;
				if (declaredElement is IParameter && overridable != null && overridable.IsOverridable)
				{
					// For abstract members the inheritor search runs without asking; for other
					// overridable members only a Yes answer starts it. On No, usagesSearch stays
					// null and the plain search below runs.
					if (overridable.IsAbstract || WindowUtil.ShowMessageBox(
						ResourcesMessages.GetActionFindUsagesVirtualMethodParameterPrompt(
							((IParameter) declaredElement).ShortName,
							DeclaredElementPresenter.GetPluralEntityName(overridable.GetElementType())),
						"MelbeTra",	MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						// The domain is narrowed by the containing type's accessibility, not the
						// parameter's.
						searchDomain = SearchHelper.IntersectWithAccessDomain(searchDomain, overridable.GetContainingType());
						usagesSearch = new ActionUtil.ParameterSearch(finder, searchDomain, (IParameter) declaredElement);
					}
				}
			}

			// The parameter search above ignores the SearchInfo's elements and pattern; only this
			// general search uses them.
			if (usagesSearch == null)
			{
				searchDomain = SearchHelper.IntersectWithAccessDomain(searchDomain, declaredElement);
				usagesSearch = new UsagesSearch(finder, elementsToSearch, searchDomain, searchPattern);
			}

			object[] results;
			using(ProgressWindow window = new ProgressWindow(true))
			{
				bool cancelled;
				// Cancelling the progress window ends the action with nothing shown.
				results = (object[]) window.ExecuteTask(usagesSearch.Task, ResourcesMessages.GetSearchingUsages(), out cancelled);
				if (cancelled)
					return;
			}

			if (results == null)
				return;

			// With the setting on, a single result is navigated to directly; the cast needs every
			// result to implement the navigation interface.
			if (results.Length == 1)
			{
				bool skipSingleResult = GlobalSettingsProvider.Instance.GetBoolean("skipResultsForSingleUsage");
				if (skipSingleResult)
				{
					IDE.INavigationResult nr = (IDE.INavigationResult)results[0];
					nr.Show();
					return;
				}
			}

			// The find window gets the search object along with its results.
			UIManager.Instance.FindWindowsManager.ExecuteSearch(usagesSearch, results);
		}
	}

	#endregion

	#region AdvancedFindUsagesAction

	/// <summary>
	/// Replaces the default search info with the elements, pattern and scope the user picks in a
	/// dialog chosen by element kind.
	/// </summary>
	public class AdvancedFindUsagesAction : FindUsagesAction
	{
		/// <summary>
		/// Delegates get a method dialog; classes, structs and enums a class dialog; interfaces an
		/// interface dialog. Overridable members and constructors get a method dialog, other type
		/// members and namespaces a member dialog. Private fields, other type kinds and any other
		/// element get null, which means no dialog.
		/// </summary>
		private FindUsagesDialog CreateFindUsagesDialog(IDeclaredElement declaredElement)
		{
			Form form = null;
			if (declaredElement is ITypeElement)
			{
				switch (declaredElement.GetElementType())
				{
					case DeclaredElementType.DELEGATE:
						form = new FindMethodDialog((IDelegate) declaredElement);
						break;
					case DeclaredElementType.CLASS:
					case DeclaredElementType.STRUCT:
					case DeclaredElementType.ENUM:
						form = new FindClassDialog(declaredElement);
						break;
					case DeclaredElementType.INTERFACE:
						form = new FindInterfaceDialog(declaredElement);
						break;
				}
			}
			else if (declaredElement is ITypeMember)
			{
				// A private field gets no dialog, so it is searched with plain references and no
				// chosen scope.
				if (declaredElement is IField && ((IField) declaredElement).GetAccessRights() == AccessRights.PRIVATE) return null;
				form = (declaredElement is IOverridableMember || declaredElement is IConstructor) ? (Form) new FindMethodDialog(declaredElement) : new FindMemberDialog(declaredElement);
			}
			else if (declaredElement is INamespace)
				form = new FindMemberDialog(declaredElement);
			else
				form = null;

			return (FindUsagesDialog) form;
		}

		protected override SearchInfo GetSearchInfo(IDeclaredElement declaredElement, IDataContext invocationContext)
		{
			// Stays null unless a member dialog scope sets it; Execute then intersects null with
			// the access domain, which leaves the element's accessibility domain alone.
			ISearchDomain searchDomain = null;
			// A set, so adding overloads by name does not list the element added here a second
			// time.
			HashSet elementsToSearch = new HashSet();
			elementsToSearch.Add(declaredElement);

			FindUsagesDialog dialog = CreateFindUsagesDialog(declaredElement);
			using(dialog)
			{
				// When there is no dialog, the prompt is skipped; using accepts a null resource.
				if (dialog != null && dialog.ShowDialog(UIManager.Instance.GetMainWindow()) != DialogResult.OK)
					return null;

				// Without a dialog the pattern is plain references, which is narrower than the
				// base class's references plus all indexed.
				SearchPattern searchPattern = dialog == null ? SearchPattern.REFERENCES : dialog.Pattern;

				FindMemberDialog memberDialog = dialog as FindMemberDialog;
				if (memberDialog != null)
				{
					IProjectItem projectItem = (IProjectItem) invocationContext.GetData("projectItem");

					FindUsagesScope scope = memberDialog.Scope;
					// A missing project item, or any scope not listed here, leaves the domain
					// null.
					switch (scope)
					{
						case FindUsagesScope.CURRENT_FILE:
							if (projectItem != null) searchDomain = SearchDomainFactory.CreateSearchDomain(projectItem);
							break;
						case FindUsagesScope.CURRENT_PROJECT:
							if (projectItem != null) searchDomain = SearchDomainFactory.CreateSearchDomain(projectItem.GetProject());
							break;
						case FindUsagesScope.SOLUTION:
							if (projectItem != null) searchDomain = SearchDomainFactory.CreateSearchDomain(projectItem.GetSolution(), memberDialog.DoSearchInLibraries);
							break;
					}
				}

				FindMethodDialog methodDialog = dialog as FindMethodDialog;
				// Overloads are all members of the containing type that share the short name;
				// elements without a containing type add nothing.
				if (methodDialog != null && methodDialog.SearchOverloadedMembers)
				{
					ITypeElement typeElement = declaredElement.GetContainingType();
					if (typeElement != null)
						elementsToSearch.AddAll((ICollection) typeElement.GetMembers(declaredElement.ShortName));
				}

				// The set is copied into a typed array because SearchInfo holds
				// IDeclaredElement[].
				return new SearchInfo(
					(IDeclaredElement[]) elementsToSearch.ToArray(typeof (IDeclaredElement)),
					searchPattern,
					searchDomain
					);
			}
		}
	}

	#endregion

	#region FindStringLiteralsAction

	public class FindStringLiteralsAction : Action
	{
		public override bool IsAvailable(IDataContext context)
		{
			return true;
		}

		public override string Description
		{
			get {
				return "Finds hard-coded string literals";
			}
		}

		/// <summary>
		/// Accepts string literal nodes whose unquoted text is not empty and that are not inside a
		/// member named ToString; a literal outside any type member counts too. For example, "" is
		/// rejected, and "abc" inside ToString is rejected.
		/// </summary>
		private bool StringLiteralPredicate(ITreeNode sourceElement)
		{
			ILiteralExpressionNode literalNode = sourceElement as ILiteralExpressionNode;
			if (literalNode != null && literalNode.Literal.GetTokenType() == CSharpTokenType.STRING_LITERAL)
			{
				ITypeMemberDeclaration typeMemberDeclaration = sourceElement.ToElement().GetContainingTypeMemberDeclaration();
				IDeclaredElement declaredElement = (typeMemberDeclaration == null) ? null : typeMemberDeclaration.DeclaredElement;

				string text = StringUtil.Unquote(literalNode.Literal.GetText());
				return text != string.Empty  &&  (declaredElement == null  ||  declaredElement.ShortName != "ToString");			}
			return false;
		}

		private class MyTabActionHandler
		{
			EditorActionHandler myOriginalHandler;

			public MyTabActionHandler(EditorActionHandler originalHandler)
			{
				myOriginalHandler = originalHandler;
			}

			/// <summary>
			/// The message is shown first, then the wrapped handler runs so the original Tab
			/// behavior still happens.
			/// </summary>
			public void Execute(IEditor editor)
			{
				MessageBox.Show("Tab is pressed in " + editor.Document.ProjectItem.Name);
				myOriginalHandler(editor);
			}
		}

		public override void Execute(IDataContext invocationContext)
		{
			throw new NullReferenceException();
		}

		void OnSelection(SelectionChangedEventArgs args)
		{
			MessageBox.Show("AA");
		}
	}

	#endregion

	#region HighlightUsagesAction
	internal class HighlightUsagesAction : Action
	{
		public override string Description
		{
			get { return Messages.GetMessage("IDS_ACTION_HIGHLIGHT_USAGES"); }
		}

		public override void Execute(IDataContext invocationContext)
		{
			TipsManager.Instance.FeatureIsUsed("HighlightUsages");

			IDeclaredElement declaration = (IDeclaredElement) invocationContext.GetData("psiDeclaredElement");
			IEditor editor = (IEditor) invocationContext.GetData("editor");
			UsageHighlightingHandler handler = new UsageHighlightingHandler();
			handler.Highlight(declaration, editor);
		}

		public override bool IsAvailable(IDataContext context)
		{
			// Needs both an element and an editor, matching the null guard in
			// UsageHighlightingHandler.Highlight.
			return (IDeclaredElement) context.GetData("psiDeclaredElement") != null && (IEditor) context.GetData("editor") != null;
		}
	}

	#endregion
}
