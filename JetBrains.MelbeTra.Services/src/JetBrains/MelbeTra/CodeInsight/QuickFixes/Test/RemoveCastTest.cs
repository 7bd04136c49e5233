/*
 * Tests RemoveCastFix on data under codeInsight\QuickFixes\RemoveCast through three named tests,
 * building the fix from the cast expression found from the editor.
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
	public class RemoveCastTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RemoveCast";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			ICastExpression element = (ICastExpression)GetTypedElementFromEditor(editor, typeof(ICastExpression));
			Assert(element != null);
			// The fix takes the tree-node form of the cast, so the ToTreeNode result is cast to
			// ICastExpressionNode.
			return new RemoveCastFix((ICastExpressionNode)element.ToTreeNode());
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
	}
}
