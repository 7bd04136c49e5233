/*
 * Puts the conversion of a property into getter and setter methods on the menu. Each call builds a
 * new process from the actions.refactoring namespace and passes it, with the data context, to
 * RefactoringProcessor.Instance. The description comes from ResourcesMessages, the same text the
 * process uses as its PresentableName.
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
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
	/// <summary>
	/// Menu action for converting a property to method(s). It delegates to
	/// PropertyToFunctionRefactoringProcess.
	/// </summary>
	public class PropertyToFunctionAction : Action
	{
		#region Overrides
		public override string Description
		{
			get { return ResourcesMessages.GetConvertPropertyToFunction(); }
		}

		public override bool IsAvailable( IDataContext context )
		{
			// This is available only when the context's declared element is a property with
			// source, not a compiled one.
			RefactoringProcess process = new actions.refactoring.PropertyToFunctionRefactoringProcess();
			return RefactoringProcessor.Instance.IsAvailable(process, context);
		}

		public override void Execute( IDataContext invocationContext )
		{
			// This process runs no conflict search. Its Initialize may switch to a base or
			// interface property that the user picks.
			RefactoringProcess process = new actions.refactoring.PropertyToFunctionRefactoringProcess();
			RefactoringProcessor.Instance.ExecuteRefactoring(process, invocationContext);
		}
		#endregion
	}
}
