/*
 * Tests RemoveBodyFix on data under codeInsight\QuickFixes\RemoveBody. CreateQuickFix finds the
 * method declaration from the editor, checks that it is not null and gives it to the fix. The two
 * tests differ only by name.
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
	public class RemoveBodyTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RemoveBody";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IMethodDeclaration element = (IMethodDeclaration)GetTypedElementFromEditor(editor, typeof(IMethodDeclaration));
			Assert(element != null);
			return new RemoveBodyFix(element);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}

		[Test]
		public void test02()
		{
			DoNamedTest();
		}
	}
}
