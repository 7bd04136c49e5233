/*
 * Tests the static and non-static modifier fixes on data under codeInsight\QuickFixes\Modifiers.
 * The tip text of the reference expression found from the editor decides which fix is built, and
 * both tests call DoNamedTest2.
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
	public class ModifiersTest : QuickFixTestBase
	{
		protected override String LocalTestDataPath
		{
			get
			{
				return "codeInsight\\QuickFixes\\Modifiers";
			}
		}

		protected override IQuickFix CreateQuickFix(TestEditor editor)
		{
			IReferenceExpression element = (IReferenceExpression)GetTypedElementFromEditor(editor, typeof(IReferenceExpression));

			Psi.Resolve.IQualifiableReference qualifiableReference = element.Reference as Psi.Resolve.IQualifiableReference;
			// The resolved target must be an ITypeMember; anything else becomes null through the
			// as cast and fails the assert.
			ITypeMember decl = qualifiableReference.Resolve() as ITypeMember;
			Assert(decl != null && qualifiableReference != null);

			// static gives MakeStaticFix and nonstatic gives MakeNonStaticFix; any other tip text
			// fails the assert and returns null.
			switch (GetTipText(element))
			{
				case "static":
					return new MakeStaticFix(qualifiableReference);
				case "nonstatic":
					return new MakeNonStaticFix(qualifiableReference);
				default:
					Assert(false);
					return null;
			}
		}

		[Test]
		public void testStatic01()
		{
			DoNamedTest2();
		}

		[Test]
		public void testNonstatic01()
		{
			DoNamedTest2();
		}
	}
}
