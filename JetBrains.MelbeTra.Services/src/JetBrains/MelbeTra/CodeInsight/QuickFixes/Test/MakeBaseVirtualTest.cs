/*
 * Tests MakeBaseVirtualFix on data under codeInsight\QuickFixes\MakeBaseVirtual. CreateQuickFix
 * looks up a type member declaration from the editor, checks that it exists and passes its
 * declared element, rather than the declaration, to the fix.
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
	public class MakeBaseVirtualTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\MakeBaseVirtual";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			ITypeMemberDeclaration element = (ITypeMemberDeclaration)GetTypedElementFromEditor(editor, typeof(ITypeMemberDeclaration));
			Assert(element != null);
			return new MakeBaseVirtualFix(element.DeclaredElement);
		}

		[Test]
		public void test01()
		{
			DoNamedTest();
		}
	}
}
