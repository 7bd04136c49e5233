/*
 * Tests InvertIfAction.InvertCondition on its own. Every statement in the block at the caret must
 * be an assignment, and each right-hand side is replaced by the expression InvertCondition
 * returns. The edited document is then saved to a temp file and checked, with statement text used
 * in failure messages.
 */
using System;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.TextControl;
using NUnit.Framework;
using TestFramework=JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.ContextActions
{
	public class InvertIfBooleanExpressionInversionTest : ContextActionTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new InvertIfAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "InvertIf";
      }
    }


    protected override void ProcessAction(ContextActionCreator actionCreator, ITextControl control, ISolution solution)
    {
      InvertIfAction action = (InvertIfAction)actionCreator();

      IFile psiFile = PsiManager.PsiFile(GetProjectFile(File));

      string commentValue;
      TestFramework.CaretPosition pos = GetCaretPosition(out commentValue);

      IBlock topBlock = (IBlock)psiFile.FindTokenAt(pos.Offset).GetContainingElement(typeof(IBlock), true);
      // Any statement that is not an expression statement holding an assignment throws
      // InvalidCastException at the casts below.
      foreach(IStatement x in topBlock.Statements)
      {
        IExpressionStatement statement = (IExpressionStatement)x;

        IAssignmentExpression assignment = (IAssignmentExpression) statement.Expression;

        IExpression source = assignment.Source;

        // The caret comment value is not read after this point; the variable now holds the
        // statement text for the assert messages.
        commentValue = statement.ToTreeNode().GetText();

        Assert.IsNotNull(source, "Source of Expression {0} cannt be null", commentValue);

        // Each statement gets its own transaction holding one replacement. For example, in a = x >
        // 0; the node x > 0 is swapped for InvertCondition's result.
        statement.GetManager().DoTransaction(
          delegate(object[] delegateParameter0)
          {
              IExpression result = action.InvertCondition(source);
              Assert.IsNotNull(result, "Action Result cannt be null for {0}", commentValue);
              source.ReplaceBy(result);
          }
        );

      }

      // The saved document holds every replaced statement, so Check sees all inversions of the
      // block at once.
      DocumentUtil.SaveDocumentToFile(control.Document, CreateTempFile(File));

      Check(File, "Incorrect Results");
    }


    [Test()]
		public void Test_01()
		{
			DoTestOneFile("e_test01.cs");
		}

		[Test()]
		public void Test_02()
		{
			DoTestOneFile("e_test02.cs");
		}
	}
}
