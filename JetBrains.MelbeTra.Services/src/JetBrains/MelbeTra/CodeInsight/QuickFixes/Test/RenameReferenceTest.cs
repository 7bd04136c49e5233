/*
 * Tests the fixes for an unresolved reference on data under
 * codeInsight\QuickFixes\RenameReference. The tip text of the reference expression found from the
 * editor decides between RenameWrongRefFix and RenameLocalWrongRefFix. Every test calls
 * DoNamedTest2.
 */
using System;

using EnvDTE;

using NUnit.Framework;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
	[TestFixture]
	public class RenameReferenceTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\RenameReference";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IReferenceExpression element = (IReferenceExpression)GetTypedElementFromEditor(editor, typeof(IReferenceExpression));

			IQualifiableReference qualifiableReference = element.Reference as IQualifiableReference;
			// The reference must be qualifiable and must resolve to nothing; a reference that
			// resolves fails the assert before any fix is built.
			Assert(qualifiableReference != null && qualifiableReference.Resolve() == null);

			// global gives RenameWrongRefFix and local gives RenameLocalWrongRefFix; any other tip
			// text fails the assert and returns null.
			switch (GetTipText(element))
			{
				case "global":
					return new RenameWrongRefFix(qualifiableReference);
				case "local":
					return new RenameLocalWrongRefFix(qualifiableReference);
				default:
					Assert(false);
					return null;
			}
		}

		[Test]
		public void testLocal01()
		{
			DoNamedTest2();
		}

		[Test]
		public void testLocal02()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll01()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll02()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll03()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll04()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll05()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll06()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll07()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll08()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll09()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll10()
		{
			DoNamedTest2();
		}

		[Test]
		public void testAll11()
		{
			DoNamedTest2();
		}
	}
}
