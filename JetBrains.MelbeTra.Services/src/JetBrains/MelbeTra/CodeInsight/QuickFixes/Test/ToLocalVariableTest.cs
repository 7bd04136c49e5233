/*
 * Tests ToLocalVariableFix on data under codeInsight\QuickFixes\ToLocalVariable with two named
 * tests.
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
	public class ToLocalVariableTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\ToLocalVariable";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			ILocalConstantDeclaration element = (ILocalConstantDeclaration)GetTypedElementFromEditor(editor, typeof(ILocalConstantDeclaration));
			Assert(element != null);
			// The fix is given the constant's value expression, not the declaration itself.
			return new ToLocalVariableFix(element.ValueExpression);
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
