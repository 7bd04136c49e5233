/*
 * Runs the shared quick-fix test harness for the fix that turns a constant into a static readonly
 * field, using the test data under the path given by LocalTestDataPath. For each named test,
 * CreateQuickFix finds the constant declaration in the open editor and builds the fix from it.
 */
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.Psi;
using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
    [TestFixture]
    public class ToStaticReadonlyFieldTest: QuickFixTestBase
    {
        protected override string LocalTestDataPath
        {
            get { return @"codeInsight\QuickFixes\ToStaticReadonlyField"; }
        }

        protected override IQuickFix CreateQuickFix(TestEditor editor)
        {
            // Finds the constant declaration in the editor; the cast fails if an element of
            // another type comes back.
            Psi.IConstantDeclaration c = (Psi.IConstantDeclaration) GetTypedElementFromEditor(editor, typeof(Psi.IConstantDeclaration));
            Assert(c != null);
            // The fix is built from the constant's value expression, not from the declaration
            // itself.
            return new ToStaticReadonlyFieldFix(c.ValueExpression);
        }

        [Test]
        public void test01() { DoNamedTest(); }
        [Test]
        public void test02() { DoNamedTest(); }
    }
}
