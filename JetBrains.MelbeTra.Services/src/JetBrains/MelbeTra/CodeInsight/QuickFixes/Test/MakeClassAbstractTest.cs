/*
 * Tests MakeClassAbstractFix on data under codeInsight\QuickFixes\MakeClassAbstract, building the
 * fix from the type declaration found from the editor and running one named test.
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
	public class MakeClassAbstractTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\MakeClassAbstract";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			ITypeDeclaration element = (ITypeDeclaration)GetTypedElementFromEditor(editor, typeof(ITypeDeclaration));
			Assert(element != null);
			// The as cast yields null when the declared element is not an IClass, and that null is
			// what the fix then receives.
			return new MakeClassAbstractFix(element.DeclaredElement as IClass);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}
	}
}
