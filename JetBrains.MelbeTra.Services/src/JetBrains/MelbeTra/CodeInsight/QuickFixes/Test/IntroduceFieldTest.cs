/*
 * Tests IntroduceFieldFix on data under codeInsight\QuickFixes\IntroduceField. CreateQuickFix
 * builds the fix from the parameter declaration found from the editor. The five tests differ only
 * by name, and each calls DoNamedTest.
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
	public class IntroduceFieldTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\IntroduceField";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			// The declared element is cast to IVariable, so a parameter whose element does not
			// implement it throws here instead of reaching the fix.
			IParameterDeclaration element = (IParameterDeclaration)GetTypedElementFromEditor(editor, typeof(IParameterDeclaration));
			Assert(element != null);
			return new IntroduceFieldFix((IVariable)element.DeclaredElement);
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
	}
}
