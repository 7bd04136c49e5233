/*
 * Checks the go-to-type-declaration action against expected targets. Each test passes data names
 * that are expanded to .cs file names and handed, with the local test data path, to the base
 * class's DoTest overload. For every caret movement in the test data, the action's navigation
 * result from the source position must equal the navigation result at the target offset.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using NUnit.Framework;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.IDE;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using Psi=JetBrains.MelbeTra.Psi;
using IDE;

namespace MelbeTra.Test
{
	[TestFixture]
	public class GotoTypeDeclarationTest : BaseTestWithEditor
	{
		protected override string LocalTestDataPath
		{
			get { return @"actions\gotoTypeDeclaration"; }
		}

		/// <summary>
		/// For each marked caret movement, the action's result must equal the navigation result at
		/// the expected target position.
		/// </summary>
		protected override void DoTest( TestProject testProject )
		{
			foreach(CaretMovement testCaretMovement in GetCaretMovements())
			{
				// A new action is built for each movement, using the data context of an editor
				// opened at the source position.
				IDataContext dataContext = GetDataContext(OpenEditor(testProject, testCaretMovement.SourcePosition));
				GotoTypeDeclarationAction action = new GotoTypeDeclarationAction();
				INavigationResult navigationResult = action.GetNavigationResult(dataContext);

				TestEditor editor = OpenEditor(testProject, testCaretMovement.TargetPosition);
				CaretPosition position = testCaretMovement.TargetPosition;
				// The expected result comes from the navigation utility at the target offset, so
				// the assertion compares navigation results rather than caret positions.
				INavigationResult expectedTarget = IDE.NavigationUtil.GetNavigationResult(editor, position.Offset);

				Assert.IsTrue(navigationResult.Equals(expectedTarget), "Expected caret position:"+testCaretMovement.TargetPosition+" ,got"+navigationResult.ToString());
			}
		}

		private void DoTest(string[] testDataFiles)
		{
			ArrayList fileNames = new ArrayList();
			// Test data names expand to full test file names with a .cs extension.
			foreach( string name in testDataFiles ) fileNames.Add( GetFullTestName(name)+".cs" );
			// ToArray with typeof(string) yields a string array, which the cast requires.
			DoTest( LocalTestDataPath, (string[]) fileNames.ToArray( typeof(string) ) );
		}

		[Test]
		public void test1()
		{
			DoTest(new [] {"Class1", "Class2"});
		}


		[Test]
		public void testArray()
		{
			DoTest(new [] {"Array"});
		}
	}
}
