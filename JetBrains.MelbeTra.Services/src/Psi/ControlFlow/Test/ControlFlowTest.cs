/*
 * Builds the control-flow graph of one method per test source and compares a text dump of it with
 * expected data. The abstract ControlFlowTest holds the test list and the steps. DoTest finds the
 * member named Class.Method, takes its first declaration and hands it to DoTestDump along with the
 * Builder and DirectoryName of the concrete fixture. DummyControlFlowTest and ErrorControlFlowTest
 * inherit every test and differ only in the builder and the subfolder of expected data, so each
 * source file is checked once per builder.
 */
using EnvDTE;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.ControlFlow.Impl;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using System.IO;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ControlFlow.Error.Impl;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Test {
    public abstract class ControlFlowTest : BaseTestWithSingleProject {
        protected override string LocalTestDataPath {
            get { return @"psi\controlFlow"; }
        }

        [Test] public void testSimpleCode() { DoTestOneFile("SimpleCode"); }
        [Test] public void testConditionalExpressions() { DoTestOneFile("ConditionalExpressions"); }
        [Test] public void testIfStatement() { DoTestOneFile("IfStatement"); }
        [Test] public void testMethodCall() { DoTestOneFile("MethodCall"); }
        [Test] public void testWhileLoop() { DoTestOneFile("WhileLoop"); }
        [Test] public void testDoWhileLoop() { DoTestOneFile("DoWhileLoop"); }
        [Test] public void testArray() { DoTestOneFile("Array"); }
        [Test] public void testGoTo() { DoTestOneFile("GoTo"); }
        [Test] public void testGoToInsideConditional() { DoTestOneFile("GoToInsideConditional"); }
        [Test] public void testInfiniteLoop() { DoTestOneFile("InfiniteLoop"); }
        [Test] public void testSwitch() { DoTestOneFile("Switch"); }
        [Test] public void testUsing() { DoTestOneFile("Using"); }
        [Test] public void testConstruction() { DoTestOneFile("Construction"); }
        [Test] public void testTry1() { DoTestOneFile("Try1"); }
        [Test] public void testTry2() { DoTestOneFile("Try2"); }
        [Test] public void testTry3() { DoTestOneFile("Try3"); }
        [Test] public void testTryWithoutFinally1() { DoTestOneFile("TryWithoutFinally1"); }
        [Test] public void testTryWithoutFinally2() { DoTestOneFile("TryWithoutFinally2"); }
        [Test] public void testTryFinally() { DoTestOneFile("TryFinally"); }
        [Test] public void testMultipleTry() { DoTestOneFile("MultipleTry"); }
        [Test] public void testReThrow() { DoTestOneFile("ReThrow"); }
        [Test] public void testStruct() { DoTestOneFile("Struct"); }
        [Test] public void testForeach() { DoTestOneFile("Foreach"); }
        [Test] public void testFor() { DoTestOneFile("For"); }

        private void DoTestOneFile(string fileName) {
            DoTestSolution(fileName, GetFullTestName(fileName + ".cs"));
        }

        protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject project) {
            ISolution solution = project.GetSolution();
            // Every test source must declare a type Class with a method Method. If the lookup
            // fails or yields something other than a method, the assertion ends the test.
            IMethod method = DataContextUtil.GetDeclaredElement(solution, "Class.Method") as IMethod;
            Assertion.Assert(method != null);
            // Only the first declaration is graphed, and the cast must give an IMethodDeclaration.
            IMethodDeclaration methodDeclaration = method.GetDeclarations()[0] as IMethodDeclaration;
            Assertion.Assert(methodDeclaration != null);
      
            DoTestDump(solution, methodDeclaration, Builder, DirectoryName);
        }

        abstract protected string DirectoryName { get; }
        abstract internal IControlFlowBuilder Builder { get; }

        /// <summary>
        /// Virtual, so a fixture can change how the graph is dumped. Both the .tmp path and the
        /// expected path sit under directoryName, which keeps each builder's expected output apart.
        /// Closing the writer flushes the dump before Check runs.
        /// </summary>
        internal virtual void DoTestDump(ISolution solution, IMethodDeclaration declaration, IControlFlowBuilder builder, string directoryName) {
            Psi.ControlFlow.Impl.Graph graph = new Psi.ControlFlow.Impl.Graph(declaration, builder);
            StreamWriter writer = new StreamWriter(GetFullTestName(directoryName + "/" + solution.SolutionFilePath + ".tmp"));
            graph.dump(writer);
            writer.Close();
            Check(GetFullTestName(directoryName + "/" + solution.SolutionFilePath), "Difference");
        }

    }

    [TestFixture]
    public class DummyControlFlowTest : ControlFlowTest {
        protected override string DirectoryName { get { return "dummy"; } }
        /// <summary>
        /// A fresh builder is made on each access of the property.
        /// </summary>
        internal override IControlFlowBuilder Builder { get { return new ControlFlowBuilder(true); } }

    }

    [TestFixture]
    public class ErrorControlFlowTest : ControlFlowTest {
        protected override string DirectoryName { get { return "error"; } }
        /// <summary>
        /// The error fixture reads and writes its data under the error subfolder.
        /// </summary>
        internal override IControlFlowBuilder Builder { get { return new ErrorControlFlowBuilder(); } }
    }
}
