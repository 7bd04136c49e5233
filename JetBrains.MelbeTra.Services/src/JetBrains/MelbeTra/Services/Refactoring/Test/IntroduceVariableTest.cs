/*
 * Drives the Introduce Variable refactoring on the expression at the caret and checks the edited
 * document against test data. Test methods pass one file name through the params DoTest overload
 * to the inherited runner, which leads to the overridden DoTest(TestProject). That method reads
 * TYPE, NAME and REPLACE_ALL from the document text, picks the matching suggested type, executes,
 * saves the document as .tmp and passes its name to Check.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

using Psi = JetBrains.MelbeTra.Psi;
using System.Collections;

namespace JetBrains.MelbeTra.Services.Refactoring.Test
{
	[TestFixture]
	public class IntroduceVariableTest : BaseTestWithEditor
	{
		protected override string LocalTestDataPath 
    {
      get { return @"actions\introduceVariable"; }
    }

		[Test]
		public void test1()
		{
			DoTest("test1.cs");
		}

		[Test]
		public void test2()
		{
			DoTest("test2.cs");
		}

		[Test]
		public void test3()
		{
			DoTest("test3.cs");
		}

		[Test]
		public void test4()
		{
			DoTest("test4.cs");
		}

		[Test]
		public void test5()
		{
			DoTest("test5.cs");
		}

		[Test]
		public void test6()
		{
			DoTest("test6.cs");
		}

		[Test]
		public void test7()
		{
			DoTest("test7.cs");
		}

		[Test]
		public void test8()
		{
			DoTest("test8.cs");
		}

		[Test]
		public void test9()
		{
			DoTest("test9.cs");
		}

		[Test]
		public void test10()
		{
			DoTest("test10.cs");
		}

		[Test]
		public void test11()
		{
			DoTest("test11.cs");
		}

		[Test]
		public void test12()
		{
			DoTest("test12.cs");
		}

		[Test]
		public void test13()
		{
			DoTest("test13.cs");
		}

		/// <summary>
		/// Builds the refactoring from the expression at the caret before reading settings, since
		/// the suggested types depend on the refactoring's expression and usages.
		/// </summary>
		protected override void DoTest(TestProject testProject)
    {
      CaretPosition position = GetCaretPosition();

      TestEditor editor = OpenEditor(testProject, position);
     
      Psi.IExpression expr = Psi.ExpressionNavigator.GetExpression(editor);
      IntroduceVariableRefactoring refactoring = new IntroduceVariableRefactoring(expr);

      string typeToFind = GetSetting(editor.Document.GetText(), "TYPE");
      string nameToFind = GetSetting(editor.Document.GetText(), "NAME");
      // REPLACE_ALL is mandatory here: bool.Parse throws on a null or non-boolean value.
      bool replaceAll = bool.Parse(GetSetting(editor.Document.GetText(), "REPLACE_ALL"));

      refactoring.Name = nameToFind;
      refactoring.ReplaceUsages = replaceAll;

      // With REPLACE_ALL the candidate types come from all usages of the expression; without it
      // only from the single selected expression.
      TypeNameSuggester suggester = new TypeNameSuggester(replaceAll ? refactoring.Usages : new Psi.IExpression[] { refactoring.Expression }, NamingEntityKind.LocalVariable);
      // The first suggested type whose long presentable name equals TYPE exactly wins; if none
      // matches, refactoring.Type is left as the refactoring set it.
      foreach (Psi.IType type in suggester.Types)
      {
        if (type.GetLongPresentableName().Equals(typeToFind))
        {
          refactoring.Type = type;
          break;
        }
      }

      refactoring.Execute();

      // Only the editor's own document is saved and checked, so cases must not depend on edits in
      // other files.
      DocumentImpl doc = editor.Document as DocumentImpl;
      string location = doc.ProjectItem.Location;

      doc.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(location) + ".tmp"));
      Check(Path.GetFileName(location), "text mismatch");
    }

		/// <summary>
		/// Turns short names into full test names and passes them with LocalTestDataPath to the
		/// inherited DoTest overload.
		/// </summary>
		private void DoTest(params string[] testDataFiles)
		{
			ArrayList names = new ArrayList();
			foreach (string fileName in testDataFiles)
			{
				names.Add(GetFullTestName(fileName));
			}

			DoTest(LocalTestDataPath, (string[]) names.ToArray(typeof(string)));
		}


	}
}
