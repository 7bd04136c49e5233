/*
 * Checks smart bracket insertion in the editor. After opening a sample solution and file, typing
 * '(' at a found position must yield a bracket pair, and typing ')' between the brackets must
 * leave the same text, so the auto-inserted bracket is overtyped rather than duplicated.
 */
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using Application = System.Windows.Forms.Application;

namespace MelbeTra.IntegrationTests
{
	[IntegrationTestFixture]
	public class SmartBracketInsertTest : BaseIntegrationTest
	{
		protected override string LocalTestDataPath
		{
			get
			{
				return "SmartBracketInsert";
			}
		}

		public SmartBracketInsertTest(string testDataPath) : base(testDataPath)
		{
		}
		
		[IntegrationTestCase]
		public void test01()
		{
			ISolution solution = Shell.Instance.ProjectManager.OpenSolution(GetFullTestPath("solution1.sln"));
			IEditor editor = Shell.Instance.EditorManager.OpenEditor(GetFullTestPath(@"TestProject\Class1.cs"));
			// Lets pending UI messages run so the editor is ready before it is queried.
			Application.DoEvents();
			int insertPos = IntegrationTestsUtil.FindInsertPos(editor);

			editor.CaretModel.MoveToOffset(insertPos);
			editor.SimulateCharTyped('(');
			
			IntegrationTestsUtil.WaitProcessingEvents(1000);
			
			// Reads three characters from the insertion point: the bracket pair followed by '/'.
			string result = editor.Document.GetText(new TextRange(insertPos, insertPos + 3));
			Logger.Assert(result == "()/");
			
			// Puts the caret between the brackets. Typing ')' there must leave the same three
			// characters rather than insert a second bracket.
			editor.CaretModel.MoveToOffset(insertPos + 1);
			editor.SimulateCharTyped(')');
			
			IntegrationTestsUtil.WaitProcessingEvents(1000);
			
			result = editor.Document.GetText(new TextRange(insertPos, insertPos + 3));
			Logger.Assert(result == "()/");
			
			Shell.Instance.ProjectManager.CloseSolution(solution);
		}
	}
}
