/*
 * Offers Change Signature and Convert Abstract Class to Interface as actions that hand a new
 * refactoring process, and the action's data context, to the shared refactoring processor. For
 * Change Signature, the process takes the declared element from the context and accepts only an
 * invocable that the refactoring itself allows. Initialize then lets the inheritance check replace
 * the element and shows the signature dialog. After OK, it builds the refactoring in a progress
 * window under a read lock and keeps it in a field, which Execute, the document list, the
 * presentable name and the conflict searcher all read.
 */
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra
{
   using JetBrains.MelbeTra.Psi;
   using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

	/// <summary>
	/// Both members create a new ChangeSignatureRefactoringProcess on each call, so no refactoring
	/// stored by one call is visible to another.
	/// </summary>
	public class ChangeSignatureAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                // The text is looked up by message key on each access.
                return Resources.Messages.GetMessage( "IDS_ACTION_CHANGE_SIGNATURE" );
            }
        }

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcess process = new ChangeSignatureRefactoringProcess();
            return JetBrains.MelbeTra.Services.Refactoring.RefactoringProcessor.Instance.IsAvailable( process, context );
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcess process = new ChangeSignatureRefactoringProcess();
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcessor.Instance.ExecuteRefactoring( process, invocationContext );
        }

    }
        
    /// <summary>
    /// Change Signature runs in two steps. Initialize shows the dialog and builds the refactoring
    /// under a read lock with progress; Execute then applies it. GetDocumentsToModify,
    /// PresentableName and GetConflictSearcher assume Initialize has succeeded, because the
    /// refactoring field stays null otherwise.
    /// </summary>
    public class ChangeSignatureRefactoringProcess : JetBrains.MelbeTra.Services.Refactoring.RefactoringProcess
    {
        /// <summary>
        /// Wraps the model and proxy choice so the refactoring can be built inside a progress task,
        /// with the read lock held during construction.
        /// </summary>
        class RefactoringInitializer
        {
            JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureModel myChangeSignatureModel;
            bool myCreateProxy;

            public RefactoringInitializer( JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureModel changeSignatureModel, bool createProxy)
            {
                myChangeSignatureModel = changeSignatureModel;
                myCreateProxy = createProxy;
            }

            /// <summary>
            /// Has the shape TaskWithProgress wraps. The progress indicator goes to the refactoring
            /// constructor, and the result comes back as object, which Initialize casts to
            /// ChangeSignatureRefactoring.
            /// </summary>
            public object Execute( JetBrains.MelbeTra.Progress.IProgressIndicator pi )
            {
                object changeSignatureRefactoring;
                // Disposing the cookie at the end of the block releases the read lock once
                // construction returns or throws.
                using ( JetBrains.MelbeTra.Shell.ReadLockCookie.Create() )
                {
                changeSignatureRefactoring = new JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureRefactoring( myChangeSignatureModel, myCreateProxy, pi );
            }
                return changeSignatureRefactoring;
            }
        }
        
        /// <summary>
        /// Holds null until Initialize stores a result, and is reset to null at the start of every
        /// Initialize.
        /// </summary>
        JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureRefactoring myChangeSignatureRefactoring;

        public ChangeSignatureRefactoringProcess()
        {
        }

        #region Implementation of RefactoringProcess
        public override JetBrains.MelbeTra.Editor.IDocument[] GetDocumentsToModify()
        {
            return myChangeSignatureRefactoring.GetDocuments();
        }

        public override bool HandleContextChange()
        {
            return false;
        }

        public override string PresentableName
        {
            get
            {
                // Formats the invocable held by the refactoring's model with the kind-name
                // presenter and puts the result into the localized action title.
                return Resources.ResourcesMessages.GetChangeSignatureAction( DeclaredElementPresenter.KIND_NAME_PRESENTER.Format( myChangeSignatureRefactoring.ChangeSignatureModel.Invocable ) );
            }
        }

        public override void Execute()
        {
            // When Initialize returned before building anything, the field is null and Execute
            // does nothing.
            if ( myChangeSignatureRefactoring != null )
            {
                myChangeSignatureRefactoring.Execute();
            }
        }

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
            // Reads the element stored under "psiDeclaredElement". The is-test below is false for
            // null and for any non-invocable element, so the refactoring's own IsAvailable is
            // asked only about an invocable.
            IDeclaredElement element = (IDeclaredElement)context.GetData( "psiDeclaredElement" );
            return element is IInvocable && JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureRefactoring.IsAvailable( (IInvocable)element );
        }

        public override bool Initialize( JetBrains.MelbeTra.Actions.IDataContext context )
        {
            // The field is reset so that a failed or cancelled run leaves no refactoring from an
            // earlier run behind.
            myChangeSignatureRefactoring = null;
            // Initialize returns false, before any dialog is shown, for every context that
            // IsAvailable rejects.
            if ( !IsAvailable( context ) )
            {
                return false;
            }
            // Once IsAvailable has passed, the element is a non-null invocable, so this cast and
            // the null test below both pass for it.
            IInvocable invocable = (IInvocable)context.GetData( "psiDeclaredElement" );
            if ( invocable != null )
            {
                IDeclaredElement element= invocable;
                // CheckInheritance may replace the element, for example with a base declaration,
                // so the replaced element is cast back to an invocable.
                if ( !RefactoringProcessUtil.CheckInheritance( ref element, "Change Signature" ) )
                {
                    return false;
                }
                invocable = (IInvocable)element;
                JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureModel changeSignatureModel = 
                    new JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureModel( invocable );
                // The dialog stays alive, and is disposed only after the progress task has
                // finished, because the progress window is nested inside this block.
                using ( ChangeSignatureDialog form = new ChangeSignatureDialog( changeSignatureModel ) )
                {
                    // A cancelled dialog falls through and returns false.
                    System.Windows.Forms.DialogResult dialogResult = form.ShowDialog( JetBrains.MelbeTra.UI.UIManager.Instance.GetMainWindow() );
                    if ( dialogResult == System.Windows.Forms.DialogResult.OK )
                    {
                        using ( JetBrains.MelbeTra.Progress.ProgressWindow progressWindow = new JetBrains.MelbeTra.Progress.ProgressWindow( true ) )
                        {
                            // The proxy choice is read from the dialog after it closed with OK,
                            // and is passed to the initializer together with the model the dialog
                            // edited.
                            bool createProxy = form.CreateProxy;
                            RefactoringInitializer refactoringInitializer = new RefactoringInitializer( changeSignatureModel, createProxy );
                            bool aborted;
                            // ExecuteTask runs the initializer under the "Initializing" caption
                            // and reports cancellation through aborted.
                            myChangeSignatureRefactoring = (JetBrains.MelbeTra.Services.Refactoring.ChangeSignature.ChangeSignatureRefactoring)
                                progressWindow.ExecuteTask( new JetBrains.MelbeTra.Progress.TaskWithProgress( refactoringInitializer.Execute ), "Initializing", out aborted );
                            // A cancelled initialisation returns false, but whatever ExecuteTask
                            // returned is still stored in the field.
                            return !aborted;
                        }
                    }
                }
            }
            // Reached only when the dialog returned anything other than OK, or when the element
            // came back null.
            return false;
        }
        
        public override IConflictSearcher GetConflictSearcher()
        {
            // The searcher comes from the refactoring stored by Initialize.
            return myChangeSignatureRefactoring.GetConflictSearcher();
        }
        #endregion
    }
    
    /// <summary>
    /// Offered and run through the refactoring processor, with a new process created for each check
    /// and each run.
    /// </summary>
    public class ConvertAbstractClassToInterfaceAction : JetBrains.MelbeTra.Actions.Action
    {
        public override string Description
        {
            get
            {
                // Unlike Change Signature, this title comes from a typed resource accessor rather
                // than a message key.
                return Resources.ResourcesMessages.GetActionConvertAbstractClassToInterface();
            }
        }

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcess process = new ConvertAbstractClassToInterfaceRefactoringProcess();
            // Availability is decided by the processor for the new process and the given context.
            return JetBrains.MelbeTra.Services.Refactoring.RefactoringProcessor.Instance.IsAvailable( process, context );
        }

        public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
        {
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcess process = new ConvertAbstractClassToInterfaceRefactoringProcess();
            // The run goes through the processor with a process that is separate from the one
            // created for the availability check.
            JetBrains.MelbeTra.Services.Refactoring.RefactoringProcessor.Instance.ExecuteRefactoring( process, invocationContext );
        }
    }
}
