/*
 * Golden-file tests for code highlighting. Each test loads one data file, runs the
 * unused-variables, type-member-error and global-error stages over it, and collects every
 * highlight they report in HighlightDumper. After highlighting, Dump sorts the collected infos and
 * writes one text line per error, warning or dead-code highlight to a .tmp file. Check then takes
 * over with the base name. The static constructor clears a global flag on AbstractErrorStage
 * before any test in this fixture runs, so that setting holds for every test here.
 */
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel.Test;

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.Highlighting.Test {
    [TestFixtureAttribute]
    public class HighlightingTest : BaseTestWithSingleProject 
    {
        /// <summary>
        /// Runs once, before the fixture's first use. AbstractErrorStage.HighlightErrorElements is
        /// static, so turning it off affects every stage created afterwards in the process, not
        /// only this fixture.
        /// </summary>
        static HighlightingTest() {
            AbstractErrorStage.HighlightErrorElements = false;
        }

        /// <summary>
        /// Relative folder holding the highlighting data files and their expected output.
        /// </summary>
        protected override string LocalTestDataPath {
            get { return "psi\\highlighting"; }
        }
	
        /// <summary>
        /// Each test names one data file; the name is case-sensitive where the file system is, so
        /// "blah" below must exist as "blah.cs".
        /// </summary>
        [TestAttribute]
        public void testEventAssignment() {
            DoTestOneFile("EventAssignment");
        }

        [TestAttribute]
        public void testIfStatement() {
            DoTestOneFile("IfStatement");
        }

        [TestAttribute]
        public void testSwitchStatement() {
            DoTestOneFile("SwitchStatement");
        }

        [TestAttribute]
        public void testSwitchStatement2() {
            DoTestOneFile("SwitchStatement2");
        }

        [TestAttribute]
        public void testSimpleTryCatch() {
            DoTestOneFile("SimpleTryCatch");
        }

        [TestAttribute]
        public void testTryCatchFinally() {
            DoTestOneFile("TryCatchFinally");
        }

        [TestAttribute]
        public void testStruct() {
            DoTestOneFile("Struct");
        }

        [TestAttribute]
        public void testIncorrectTypes() {
            DoTestOneFile("IncorrectTypes");
        }

        [TestAttribute]
        public void testReadAccess() {
            DoTestOneFile("ReadAccess");
        }

        [TestAttribute]
        public void testResolveProblemDelegate() {
            DoTestOneFile("ResolveProblemDelegate");
        }

        [TestAttribute]
        public void testResolveProblemAccessRights() {
            DoTestOneFile("ResolveProblemAccessRights");
        }

        [TestAttribute]
        public void testResolveProblemStatic() {
            DoTestOneFile("ResolveProblemStatic");
        }

        [TestAttribute]
        public void testResolveProblemBrackets() {
            DoTestOneFile("ResolveProblemBrackets");
        }

        [TestAttribute]
        public void testResolveProblemParameters() {
            DoTestOneFile("ResolveProblemParameters");
        }

        [TestAttribute]
        public void testCast() {
            DoTestOneFile("Cast");
        }

        [TestAttribute]
        public void testReturn() {
            DoTestOneFile("Return");
        }

        [TestAttribute]
        public void testTernaryExpression() {
            DoTestOneFile("TernaryExpression");
        }

        [TestAttribute]
        public void testBaseOut() {
            DoTestOneFile("BaseOut");
        }

        [TestAttribute]
        public void testReturnStatement() {
            DoTestOneFile("ReturnStatement");
        }

        [TestAttribute]
        public void testGoToInsideConditional() {
            DoTestOneFile("GoToInsideConditional");
        }

        [TestAttribute]
        public void testFor() {
            DoTestOneFile("For");
        }

        [TestAttribute]
        public void testUnsafe0() {
            DoTestOneFile("Unsafe0");
        }

        [TestAttribute]
        public void testArrayElementAccess() {
            DoTestOneFile("ArrayElementAccess");
        }

        [TestAttribute]
        public void testHashtableElementAccess() {
            DoTestOneFile("HashtableElementAccess");
        }

        [TestAttribute]
        public void testPointerElementAccess() {
            DoTestOneFile("PointerElementAccess");
        }

        [TestAttribute]
        public void testUserDefinedElementAccess() {
            DoTestOneFile("UserDefinedElementAccess");
        }

        [TestAttribute]
        public void testParamsArguments() {
            DoTestOneFile("ParamsArguments");
        }

        [TestAttribute]
        public void testDoWhileLoop() {
            DoTestOneFile("DoWhileLoop");
        }

        /// <summary>
        /// RedundantCast, RedundantCast2 and WittyRedundantCast are separate data files; each has
        /// its own expected output.
        /// </summary>
        [TestAttribute]
        public void testRedundantCast() {
            DoTestOneFile("RedundantCast");
        }

        [TestAttribute]
        public void testRedundantCast2() {
            DoTestOneFile("RedundantCast2");
        }

        [TestAttribute]
        public void testInfiniteLoop() {
            DoTestOneFile("InfiniteLoop");
        }

        [TestAttribute]
        public void testStructThis() {
            DoTestOneFile("StructThis");
        }

        [TestAttribute]
        public void testConstantInitializer() {
            DoTestOneFile("ConstantInitializer");
        }

        [TestAttribute]
        public void testDuplicateMembers() {
            DoTestOneFile("DuplicateMembers");
        }

        [TestAttribute]
        public void testDuplicateParameters() {
            DoTestOneFile("DuplicateParameters");
        }

        [TestAttribute]
        public void testShellShell() {
            DoTestOneFile("ShellShell");
        }

        [TestAttribute]
        public void testTernaryExpressionCast() {
            DoTestOneFile("TernaryExpressionCast");
        }

        [TestAttribute]
        public void testLocalNamesConflict() {
            DoTestOneFile("LocalNamesConflict");
        }

        [TestAttribute]
        public void testVoidType() {
            DoTestOneFile("VoidType");
        }

        [TestAttribute]
        public void testAccessorMissing() {
            DoTestOneFile("AccessorMissing");
        }

        [TestAttribute]
        public void testIncorrectConversionOperator() {
            DoTestOneFile("IncorrectConversionOperator");
        }

        [TestAttribute]
        public void testAbstractMemberNotImplemented() {
            DoTestOneFile("AbstractMemberNotImplemented");
        }

        [TestAttribute]
        public void testInterfaceMemberNotImplemented() {
            DoTestOneFile("InterfaceMemberNotImplemented");
        }

        [TestAttribute]
        public void testBlah() {
            DoTestOneFile("blah");
        }

        [TestAttribute]
        public void testSwitch() {
            DoTestOneFile("Switch");
        }

        [TestAttribute]
        public void testDelegateConstructor() {
            DoTestOneFile("DelegateConstructor");
        }

        [TestAttribute]
        public void testUnusedParameter() {
            DoTestOneFile("UnusedParameter");
        }

        [TestAttribute]
        public void testNullParameter() {
            DoTestOneFile("NullParameter");
        }

        [TestAttribute]
        public void testHiddenDelegate() {
            DoTestOneFile("HiddenDelegate");
        }

        [TestAttribute]
        public void testPlus() {
            DoTestOneFile("Plus");
        }

        [TestAttribute]
        public void testParameters() {
            DoTestOneFile("Parameters");
        }

        [TestAttribute]
        public void testCaseLabel() {
            DoTestOneFile("CaseLabel");
        }

        [TestAttribute]
        public void testExtra() {
            DoTestOneFile("Extra");
        }

        [TestAttribute]
        public void testClassGood() {
            DoTestOneFile("ClassGood");
        }

        [TestAttribute]
        public void testClassBad() {
            DoTestOneFile("ClassBad");
        }

        [TestAttribute]
        public void testForeachInvalidIteratorType() {
            DoTestOneFile("ForeachInvalidIteratorType");
        }

        [TestAttribute]
        public void testWittyRedundantCast() {
            DoTestOneFile("WittyRedundantCast");
        }

        [TestAttribute]
        public void testRankedType() {
            DoTestOneFile("RankedType");
        }

        [TestAttribute]
        public void testArrayCreation() {
            DoTestOneFile("ArrayCreation");
        }
	
        /// <summary>
        /// The base name is passed both as the first argument of DoTestSolution and inside the full
        /// path of the .cs file. DoTest then rebuilds file names from the solution's
        /// SolutionFilePath, so that value must line up with this name for the .cs item to be
        /// found.
        /// </summary>
        private void DoTestOneFile(string fileName) {			
            DoTestSolution(fileName, GetFullTestName(fileName + ".cs"));			
        }

        /// <summary>
        /// A highlighter that shows nothing: it keeps every highlight info it receives and writes
        /// them as text when Dump is called.
        /// </summary>
        protected class HighlightDumper : AbstractHighlighter {
            #region Fields
            /// <summary>
            /// Owned by the caller, which also closes it; the dumper only writes lines to it.
            /// </summary>
            private StreamWriter myWriter;
            /// <summary>
            /// Infos in the order they arrived; they are put in a fixed order only when Dump sorts
            /// them.
            /// </summary>
            private ArrayList myHighlighters = new ArrayList();
            #endregion

            #region Constructors
            public HighlightDumper(StreamWriter writer) {
                myWriter = writer;
            }
            #endregion
		
            #region Public Methods
            /// <summary>
            /// Sorting with HighlightInfoComparer makes the output order depend on the comparer
            /// rather than on the order in which the stages reported, so the text can be compared
            /// against a stored file.
            /// </summary>
            public void Dump() {
                myHighlighters.Sort(new HighlightInfoComparer());
                foreach(IHighlightInfo info in myHighlighters) {
                    string describeError;
                    // Maps each highlight type to a line prefix. ERROR is written as "UNKNOWN
                    // IDENTIFIER " and ERROR_UNDERLINED as "ERROR ", and the stored expected files
                    // depend on these exact prefixes. Changing a prefix changes every affected
                    // output line.
                    switch (info.Type) {
                        case HighlightInfoType.ERROR:
                            describeError = "UNKNOWN IDENTIFIER ";
                            break;
                        case HighlightInfoType.WARNING:
                            describeError = "WARNING ";
                            break;
                        case HighlightInfoType.ERROR_UNDERLINED:
                            describeError = "ERROR ";
                            break;
                        case HighlightInfoType.DEADCODE:
                            describeError = "DEAD CODE ";
                            break;
                        default:
                            // Any other highlight type is left out of the output; continue inside
                            // the switch moves on to the next info in the foreach.
                            continue;
                    }
                    // Each line is the prefix, the info's original range, " : " and the tooltip
                    // text, e.g. "WARNING " + range + " : " + tip. GetTipText is given null.
                    myWriter.WriteLine(describeError + info.OriginalRange + " : " + info.ToolTipProvider.GetTipText(null));
                }
            }
            #endregion

            #region Overridden methods implementation

            /// <summary>
            /// Every info is kept whatever its key; the key is not stored.
            /// </summary>
            public override void AddHighlightInfo(Key key, IHighlightInfo info) {
                myHighlighters.Add(info);
            }

            #endregion  
        }


        /// <summary>
        /// The .cs item is looked up by the solution's SolutionFilePath with ".cs" appended, and
        /// the output file name is built from the same value, so both follow the test name passed
        /// in by DoTestOneFile.
        /// </summary>
        protected override void DoTest(TestProject project) {
            ISolution solution = project.GetSolution();
            string name = solution.SolutionFilePath;
            IProjectItem item = project.GetSubItem(name + ".cs");
            // Fails early if the name resolves to something other than a physical file, before any
            // highlighting is attempted.
            Assert.IsTrue(item.GetKind() == ProjectItemType.PHYSICAL_FILE);
            IFile file = PsiManager.PsiFile(item);

            // The .tmp output goes under the full test path for the same base name; a rerun with
            // the same name writes to the same path.
            StreamWriter writer = new StreamWriter(GetFullTestName(name + ".tmp"));
            HighlightDumper dumper = new HighlightDumper(writer);
            // All three stages are given the dumper, and they are added in this order before
            // DoHighlight runs. Dump sorts afterwards, so this order does not decide the order of
            // the written lines.
            dumper.AddStage(new UnusedVariablesStage(dumper));

            dumper.AddStage(new TypeMemberErrorStage(dumper));
            dumper.AddStage(new GlobalErrorStage(dumper));
            dumper.DoHighlight(file);
            // Dump must follow DoHighlight, because it writes only what has been collected up to
            // that point.
            dumper.Dump();
            // Closing flushes the StreamWriter's buffer; without it, the .tmp file could be
            // incomplete when Check runs.
            writer.Close();

            // Check receives the base path without an extension and the label "Difference". The
            // .tmp file is complete and closed by this point.
            Check(GetFullTestName(name), "Difference");
        }
    }

}
