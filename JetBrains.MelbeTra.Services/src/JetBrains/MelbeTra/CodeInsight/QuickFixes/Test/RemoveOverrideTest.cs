/*
 * Tests RemoveOverrideFix on data under codeInsight\QuickFixes\RemoveOverride with one named test.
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
	public class RemoveOverrideTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RemoveOverride";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			ITypeMemberDeclaration element = (ITypeMemberDeclaration)GetTypedElementFromEditor(editor, typeof(ITypeMemberDeclaration));
			// The assert requires a declaration whose declared element is an IOverridableMember.
			// That element, not the declaration, is what is passed to the fix.
			Assert(element != null && element.DeclaredElement is IOverridableMember);
			return new RemoveOverrideFix(element.DeclaredElement);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}
	}
}
