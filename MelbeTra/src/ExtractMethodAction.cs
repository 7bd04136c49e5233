/*
 * Menu action for extracting a method. Availability and execution each create a fresh
 * ExtractMethodRefactoringProcess and pass it, with the context, to the shared
 * RefactoringProcessor.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Services.Refactoring;
using Resources=JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class ExtractMethodAction : Action
	{
		public override string Description { get { return Resources.ResourcesMessages.GetActionExtractMethod(); } }

		public override bool IsAvailable(IDataContext context)
		{
			RefactoringProcess refactoring = new ExtractMethodRefactoringProcess();
			return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
		}

		public override void Execute(IDataContext invocationContext)
		{
			RefactoringProcess refactoring = new ExtractMethodRefactoringProcess();
			RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
		}
	}
}
