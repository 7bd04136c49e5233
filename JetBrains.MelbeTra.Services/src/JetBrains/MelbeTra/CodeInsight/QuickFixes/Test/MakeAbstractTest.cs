/*
 * Tests MakeAbstractFix on data under codeInsight\QuickFixes\MakeAbstract. CreateQuickFix takes
 * the method declaration found from the editor, checks that it is not null and hands the
 * declaration itself to the fix. The single test calls DoNamedTest.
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
	public class MakeAbstractTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\MakeAbstract";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IMethodDeclaration methodDeclaration = (IMethodDeclaration)GetTypedElementFromEditor(editor, typeof(IMethodDeclaration));
			Assert(methodDeclaration != null);
			return new MakeAbstractFix(methodDeclaration);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}
	}
}
