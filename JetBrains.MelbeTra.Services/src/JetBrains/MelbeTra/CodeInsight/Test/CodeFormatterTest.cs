/*
 * Runs formatter tests on a single-project test solution. Each test method names a data file and
 * calls a helper that sets the format-or-indent mode field and starts DoTestSolution. The
 * overridden DoTest then reads that mode, loads FormatSettings from the data file's companion XML,
 * formats the PSI tree of the project's first item, and writes the result out for comparison with
 * expected text. The mode field must be set before DoTestSolution runs.
 */
using System.IO;
using System.Xml;
using JetBrains.MelbeTra.Psi.CodeStyle;
using NUnit.Framework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Test
{
    [TestFixture]
    public class CodeFormatterTest : BaseTestWithSingleProject
    {
        protected override string LocalTestDataPath
        {
            get { return @"codeInsight\CodeFormatter"; }
        }

        /// <summary>
        /// Set by DoFormatTest or DoIndentTest before DoTestSolution starts, because DoTest gets no
        /// argument that tells it which mode to use.
        /// </summary>
        private bool myIsFormatting;

        protected override void DoTest(ProjectModel.Test.TestProject project)
        {
            // Only the first item of the project is formatted. The settings come from a file with
            // the same name plus ".xml", whose root element must be FormatSettings.
            string fileName = Path.GetFileName(project.GetSubItems()[0].Location);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(new TextStreamReader(GetFullTestName(fileName + ".xml")).ReadToEnd());
            // Selecting from the document itself matches only a root element named FormatSettings.
            // Any other root gives null here, and that null is passed on to ReadFromXml unchanged.
            XmlElement elem = (XmlElement)doc.SelectSingleNode("FormatSettings");
            Psi.CodeStyle.FormatSettings profile = new FormatSettings();
            profile.ReadFromXml(elem);

            // The PSI file is looked up for the same first project item whose name picked the
            // settings file, so settings and source always pair by name.
            Psi.IFile file = Psi.PsiManager.GetInstance(project.GetSolution()).GetPsiFile(project.GetSubItems()[0]);
            // The direct cast throws if the tree node is not an IFileNode, which fails the test
            // instead of silently formatting nothing.
            Psi.IFileNode fileNode = (Psi.IFileNode)file.ToTreeNode();

            // Format tests apply FORMAT and DECORATE_MODIFIERS. Indent tests pass
            // ProfileOptions.NONE with the same settings.
            if (myIsFormatting)
            {
                // ProfileOptions values are combined with bitwise OR, so this profile asks for
                // both formatting and modifier decoration in one pass.
                Psi.CodeStyle.CodeFormatter.FormatProfile p = new Psi.CodeStyle.CodeFormatter.FormatProfile (profile, Psi.CodeStyle.CodeFormatter.ProfileOptions.FORMAT | Psi.CodeStyle.CodeFormatter.ProfileOptions.DECORATE_MODIFIERS);
                // Format returns nothing, and the text is later read from this same fileNode, so
                // the formatted result is taken from the tree it was given.
                Psi.CodeStyle.CodeFormatter.Format(fileNode, p);
            }
            else
            {
                Psi.CodeStyle.CodeFormatter.FormatProfile p = new Psi.CodeStyle.CodeFormatter.FormatProfile (profile, Psi.CodeStyle.CodeFormatter.ProfileOptions.NONE);
                Psi.CodeStyle.CodeFormatter.Format(fileNode, p);
            }

            // The formatted tree text is written to a ".tmp" file next to the test data, and Check
            // then compares it under the plain file name.
            StreamWriter writer = new StreamWriter (GetFullTestName(fileName + ".tmp"));
            writer.Write(fileNode.GetText());
            // Close flushes the buffered text to disk, which must happen before Check compares the
            // file.
            writer.Close();

            Check(fileName, "text mismatch");
        }

        private void DoFormatTest(string testDataFile)
        {
            myIsFormatting = true;
            // Both helpers pass the same arguments to DoTestSolution; the only difference between
            // a format run and an indent run is the field set just before.
            DoTestSolution(LocalTestDataPath, GetFullTestName(testDataFile));
        }

        private void DoIndentTest(string testDataFile)
        {
            myIsFormatting = false;
            DoTestSolution(LocalTestDataPath, GetFullTestName(testDataFile));
        }

        /// <summary>
        /// Every test below names its own data file, and each expected result and settings file
        /// shares that name.
        /// </summary>
        [Test] public void test01() { DoFormatTest("test01.cs"); }
        [Test] public void test02() { DoFormatTest("test02.cs"); }
        [Test] public void test03() { DoFormatTest("test03.cs"); }

        [Test] public void testUnsafe01() { DoFormatTest("testUnsafe01.cs"); }

        /// <summary>
        /// Only these four tests run in indent mode; every other test here formats with decoration
        /// enabled.
        /// </summary>
        [Test] public void testIndent01() { DoIndentTest("testIndent01.cs"); }
        [Test] public void testIndent02() { DoIndentTest("testIndent02.cs"); }
        [Test] public void testIndent03() { DoIndentTest("testIndent03.cs"); }
        [Test] public void testIndent04() { DoIndentTest("testIndent04.cs"); }

        [Test] public void testTypeBraces01() { DoFormatTest("testTypeBraces01.cs"); }
        [Test] public void testTypeBraces02() { DoFormatTest("testTypeBraces02.cs"); }
        [Test] public void testTypeBraces03() { DoFormatTest("testTypeBraces03.cs"); }
        [Test] public void testTypeBraces04() { DoFormatTest("testTypeBraces04.cs"); }

        [Test] public void testMethodBraces01() { DoFormatTest("testMethodBraces01.cs"); }
        [Test] public void testMethodBraces02() { DoFormatTest("testMethodBraces02.cs"); }
        [Test] public void testMethodBraces03() { DoFormatTest("testMethodBraces03.cs"); }
        [Test] public void testMethodBraces04() { DoFormatTest("testMethodBraces04.cs"); }

        [Test] public void testOtherBraces01() { DoFormatTest("testOtherBraces01.cs"); }
        [Test] public void testOtherBraces02() { DoFormatTest("testOtherBraces02.cs"); }
        [Test] public void testOtherBraces03() { DoFormatTest("testOtherBraces03.cs"); }
        [Test] public void testOtherBraces04() { DoFormatTest("testOtherBraces04.cs"); }

        [Test] public void testEmptyBraces01() { DoFormatTest("testEmptyBraces01.cs"); }
        [Test] public void testEmptyBraces02() { DoFormatTest("testEmptyBraces02.cs"); }

        [Test] public void testPlaceOnNewLine01() { DoFormatTest("testPlaceOnNewLine01.cs"); }
        [Test] public void testPlaceOnNewLine02() { DoFormatTest("testPlaceOnNewLine02.cs"); }

        [Test] public void testPreserveFormatting01() { DoFormatTest("testPreserveFormatting01.cs"); }
        [Test] public void testPreserveFormatting02() { DoFormatTest("testPreserveFormatting02.cs"); }

        [Test] public void testMinBlankLines01() { DoFormatTest("testMinBlankLines01.cs"); }
        [Test] public void testMinBlankLines02() { DoFormatTest("testMinBlankLines02.cs"); }

        [Test] public void testOtherOptions01() { DoFormatTest("testOtherOptions01.cs"); }
        [Test] public void testOtherOptions02() { DoFormatTest("testOtherOptions02.cs"); }

        [Test] public void testDecoration01() { DoFormatTest("testDecoration01.cs"); }
        [Test] public void testDecoration02() { DoFormatTest("testDecoration02.cs"); }

        [Test] public void testSpaces01() { DoFormatTest("testSpaces01.cs"); }
        [Test] public void testSpaces02() { DoFormatTest("testSpaces02.cs"); }

        [Test] public void testAttribute01() { DoFormatTest("testAttribute01.cs"); }
        [Test] public void testAttribute02() { DoFormatTest("testAttribute02.cs"); }

        /// <summary>
        /// The force-braces cases also run in format mode, so their expected output reflects
        /// modifier decoration as well as brace changes.
        /// </summary>
        [Test] public void testForceBraces01() { DoFormatTest("testForceBraces01.cs"); }
        [Test] public void testForceBraces02() { DoFormatTest("testForceBraces02.cs"); }
        [Test] public void testForceBraces03() { DoFormatTest("testForceBraces03.cs"); }
    }
}
