/*
 * Converts a property declared in source into getter and/or setter methods. IsAvailable accepts a
 * property that is not a compiled element. Initialize lets CheckInheritance possibly replace the
 * property, shows PropertyToFunctionDialog, and builds the refactoring in a progress window from
 * the chosen names and create flags. No conflict search is done, GetDocumentsToModify delegates to
 * the refactoring, and Execute runs it only when one was built.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using StandardActions;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Editor;


using IDataContext = JetBrains.MelbeTra.Actions.IDataContext;

namespace MelbeTra.actions.refactoring
{
	public class PropertyToFunctionRefactoringProcess : RefactoringProcess
	{
		private PropertyToFunctionRefactoring myRefactoring;
		#region Overrides
		public override bool IsAvailable( IDataContext context )
		{
			IDeclaredElement declaredElement = (IDeclaredElement) context.GetData(DataConstants.PSI_DECLARED_ELEMENT);
			// Rejects compiled properties, all non-property elements, and null.
			return declaredElement is IProperty && !(declaredElement is ICompiledElement);
		}

		public override bool Initialize( IDataContext context )
		{
			// Cleared first so that a failed or cancelled run leaves no previous refactoring
			// behind.
			myRefactoring = null;
			// The cast relies on IsAvailable having accepted the element as a property.
			IProperty property = (IProperty) context.GetData( DataConstants.PSI_DECLARED_ELEMENT );
            IDeclaredElement declaredElement = property;
            // CheckInheritance may replace the element through ref; a false result aborts before
            // the dialog is shown.
            if (!RefactoringProcessUtil.CheckInheritance(ref declaredElement, "Convert Property to Method(s)"))
                return false;
            property = (IProperty)declaredElement;

            PropertyToFunctionDialog dialog = new PropertyToFunctionDialog(property);

            // The dialog supplies the getter and setter names and whether each one should be
            // created.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
				using(ProgressWindow progress = new ProgressWindow(true))
				{
					bool cancelled;
					myRefactoring = (PropertyToFunctionRefactoring)progress.ExecuteTask(
						new TaskWithProgress(new RefactoringInitializer(property, dialog.GetterName, dialog.SetterName, dialog.CreateGetter, dialog.CreateSetter).Execute),
						"Initializing", out cancelled);
					// Success depends only on whether the initialization task was cancelled.
					return !cancelled;
				}
            }
			else return false;        
		}

		public override IConflictSearcher GetConflictSearcher()
		{
			// Returning null makes the processor skip the conflict step for this refactoring.
			return null;
		}

		public override IDocument[] GetDocumentsToModify()
		{
			// Requires a successful Initialize; the refactoring itself decides which documents it
			// changes.
			Logger.Assert( myRefactoring != null );
			return myRefactoring.GetDocuments();
		}

		public override bool HandleContextChange()
		{
			return false;
		}

		public override void Execute()
		{
			if ( myRefactoring != null ) myRefactoring.Execute();
		}

		public override string PresentableName
		{
			get{ return ResourcesMessages.GetConvertPropertyToFunction(); }
		}
		#endregion

		#region private class RefactoringInitializer
		/// <summary>
		/// Captures the dialog's names and flags so that the refactoring can be constructed as a
		/// progress task, under a read lock.
		/// </summary>
		private class RefactoringInitializer
		{
			private IProperty myProperty;
			private string myGetterName;
			private string mySetterName;
			private bool myCreateGetter;
			private bool myCreateSetter;
			public RefactoringInitializer(IProperty property, string getterName, string setterName, bool createGetter, bool createSetter)
			{
				myProperty = property;
				myGetterName = getterName;
				mySetterName = setterName;
				myCreateGetter = createGetter;
				myCreateSetter = createSetter;
			}

			public object Execute( IProgressIndicator pi )
			{
				using(ReadLockCookie.Create())
				{
					return new PropertyToFunctionRefactoring(myProperty, myGetterName, mySetterName, myCreateGetter, myCreateSetter, pi);
				}
			}
		}
		#endregion
	}
}
