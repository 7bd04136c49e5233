/*
 * Tests MakeNonAbstractFix on data under codeInsight\QuickFixes\MakeNonAbstract with two tests
 * that each call DoNamedTest. CreateQuickFix gives the fix the method declaration found from the
 * editor once it is checked to be non-null.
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
	public class MakeNonAbstractTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\MakeNonAbstract";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IMethodDeclaration methodDeclaration = (IMethodDeclaration)GetTypedElementFromEditor(editor, typeof(IMethodDeclaration));
			Assert(methodDeclaration != null);
			return new MakeNonAbstractFix(methodDeclaration);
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
