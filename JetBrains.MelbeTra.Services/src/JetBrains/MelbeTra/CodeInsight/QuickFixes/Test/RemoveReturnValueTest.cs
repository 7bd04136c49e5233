/*
 * Tests RemoveReturnValueFix on data under codeInsight\QuickFixes\RemoveReturnValue.
 * CreateQuickFix gives the fix the return statement found from the editor once it is checked to be
 * non-null, and the one test calls DoNamedTest.
 */
using System;

using EnvDTE;

using NUnit.Framework;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
	[TestFixture]
	public class RemoveReturnValueTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RemoveReturnValue";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IReturnStatement element = (IReturnStatement)GetTypedElementFromEditor(editor, typeof(IReturnStatement));
			Assert(element != null);
			return new RemoveReturnValueFix(element);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}
	}
}
