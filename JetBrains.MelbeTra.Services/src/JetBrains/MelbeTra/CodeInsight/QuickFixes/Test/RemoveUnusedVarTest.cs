/*
 * Tests RemoveUnusedVarFix on data under codeInsight\QuickFixes\RemoveUnusedVar through six tests
 * that differ only by name, each calling DoNamedTest.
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
	public class RemoveUnusedVarTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RemoveUnusedVar";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IVariableDeclaration element = (IVariableDeclaration)GetTypedElementFromEditor(editor, typeof(IVariableDeclaration));
			Assert(element != null);
			// The fix takes the declared element rather than the declaration, cast to IVariable. A
			// declaration whose element is not an IVariable throws here instead of reaching the
			// fix.
			return new RemoveUnusedVarFix((IVariable)element.DeclaredElement);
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

		[Test]
		public void test03()
		{
			DoNamedTest();
		}

		[Test]
		public void test04()
		{
			DoNamedTest();
		}

		[Test]
		public void test05()
		{
			DoNamedTest();
		}

		[Test]
		public void test06()
		{
			DoNamedTest();
		}
	}
}
