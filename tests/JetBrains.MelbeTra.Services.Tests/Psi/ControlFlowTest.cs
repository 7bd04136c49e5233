/*
 * Builds the control-flow graph of each method in a small sample class, runs CodeGraphInspector
 * over it with the method's local variables, and asserts on three results: unreachable code, reads
 * of unassigned variables, and the missing-return flag. Inspect looks up a method by name through
 * Declarations, a tree walker that keeps the first declaration with that name. Each sample method
 * therefore needs a name that no earlier declaration in Flow.cs uses. Texts turns the reported
 * elements into one pipe-joined string, so a case with no reports compares equal to "" and a case
 * with one report compares equal to its bare text.
 */
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ControlFlow;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// The error graph of a method (ControlFlowUtil.BuildGraph) inspected by CodeGraphInspector over the
  /// method's local variables, as ControlFlowProblemHighlighter does it. The class is written without
  /// an access modifier, which the solution's symbol cache must take.
  /// </summary>
  [TestFixture]
  public class ControlFlowTest : PsiProjectTestBase
  {
    /// <summary>
    /// Each method covers one case: code after a return, a local assigned on one branch only, a
    /// local assigned on both branches, a statement after an endless loop, an out parameter
    /// assigned on one branch, and a non-void method whose only return sits inside an if.
    /// </summary>
    private const string FlowSource =
      "namespace Sample\n" +
      "{\n" +
      "  class Flow\n" +
      "  {\n" +
      "    public int AfterReturn(int a)\n" +
      "    {\n" +
      "      return a;\n" +
      "      a = a + 1;\n" +
      "    }\n" +
      "\n" +
      "    public int OnOneBranch(bool c)\n" +
      "    {\n" +
      "      int x;\n" +
      "      if (c)\n" +
      "        x = 1;\n" +
      "      return x;\n" +
      "    }\n" +
      "\n" +
      "    public int OnBothBranches(bool c)\n" +
      "    {\n" +
      "      int x;\n" +
      "      if (c)\n" +
      "        x = 1;\n" +
      "      else\n" +
      "        x = 2;\n" +
      "      return x;\n" +
      "    }\n" +
      "\n" +
      "    public void Loop(int n, out int r)\n" +
      "    {\n" +
      "      while (true)\n" +
      "      {\n" +
      "        n--;\n" +
      "      }\n" +
      "      r = n;\n" +
      "    }\n" +
      "\n" +
      "    public void OutOnOneBranch(bool c, out int r)\n" +
      "    {\n" +
      "      if (c)\n" +
      "        r = 1;\n" +
      "    }\n" +
      "\n" +
      "    public int NoReturn(int a)\n" +
      "    {\n" +
      "      if (a > 0)\n" +
      "        return a;\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    protected override string[] ExtraFiles
    {
      // The array alternates file name and file text, as the three pairs in TypesAndPresenterTest
      // show.
      get { return new string[] {"Flow.cs", FlowSource}; }
    }

    private CodeGraphInspector Inspect(string methodName)
    {
      // The cast throws if the first declaration named methodName is not a function, so method
      // names must not be shared with anything declared earlier in the file.
      IFunctionDeclaration declaration = (IFunctionDeclaration) Declarations.Find(PsiFile("Flow.cs"), methodName);
      // The inspector is built with the locals collected from this declaration, and Inspect runs
      // on the graph here. Callers therefore always get an inspector whose results are already
      // filled.
      CodeGraphInspector inspector = new CodeGraphInspector(new LocalVariablesCollector().Collect(declaration));
      inspector.Inspect(ControlFlowUtil.BuildGraph(declaration));
      return inspector;
    }

    private static string Texts(ArrayList elements)
    {
      // Each element's tree text is collected and then joined with '|'. For example, two reads of
      // x give "x|x" and no elements give "".
      ArrayList texts = new ArrayList();
      foreach (IElement element in elements)
        texts.Add(element.ToTreeNode().GetText());
      // ToArray(typeof(string)) builds a typed string array, which is what lets the cast to
      // string[] succeed.
      return string.Join("|", (string[]) texts.ToArray(typeof (string)));
    }

    [Test]
    public void UnreachableCodeAndUnassignedReadAreFound()
    {
      CodeGraphInspector afterReturn = Inspect("AfterReturn");
      Assert.AreEqual(1, afterReturn.GetData().UnreachableCodeElements.Count);
      // The reported element is mapped to its enclosing IStatement before its text is compared, so
      // the check does not depend on which node inside the statement the inspector reports.
      IElement unreachable = (IElement) afterReturn.GetData().UnreachableCodeElements[0];
      IStatement statement = (IStatement) unreachable.GetContainingElement(typeof (IStatement), true);
      Assert.AreEqual("a = a + 1;", statement.ToTreeNode().GetText());
      // The unreachable line also reads a, but it must not produce an unassigned-read report.
      Assert.AreEqual("", Texts(afterReturn.NotInitializedUsages));

      CodeGraphInspector onOneBranch = Inspect("OnOneBranch");
      // When c is false, x is never assigned, so the single read in return x; is reported and
      // Texts gives "x".
      Assert.AreEqual("x", Texts(onOneBranch.NotInitializedUsages));
      IReferenceExpression read = (IReferenceExpression) onOneBranch.NotInitializedUsages[0];
      // The report is the reference expression itself, and it resolves to the local variable
      // declared in the method.
      Assert.IsInstanceOf(typeof (ILocalVariable), read.Reference.Resolve());
      // Both branches of the if reach the return, so nothing is unreachable.
      Assert.AreEqual(0, onOneBranch.GetData().UnreachableCodeElements.Count);
    }

    [Test]
    public void AssignmentOnEveryPathCounts()
    {
      // x is assigned on both branches, so every path to return x; passes an assignment and Texts
      // yields "".
      Assert.AreEqual("", Texts(Inspect("OnBothBranches").NotInitializedUsages));
    }

    [Test]
    public void CodeAfterEndlessLoopIsUnreachable()
    {
      CodeGraphInspector loop = Inspect("Loop");
      // while (true) has no exit, so r = n; is the single unreachable element. r is not reported
      // as unassigned because the method's end is never reached.
      Assert.AreEqual(1, loop.GetData().UnreachableCodeElements.Count);
      Assert.AreEqual("", Texts(loop.NotInitializedUsages));
    }

    [Test]
    public void OutParameterLeftUnassignedAtReturnIsFound()
    {
      // When c is false the method ends with r unassigned. Here the report is the parameter
      // declaration rather than a read, which is why it is cast to IParameterDeclaration and
      // checked by name.
      ArrayList usages = Inspect("OutOnOneBranch").NotInitializedUsages;
      Assert.AreEqual(1, usages.Count);
      Assert.IsInstanceOf(typeof (IParameterDeclaration), usages[0]);
      Assert.AreEqual("r", ((IParameterDeclaration) usages[0]).DeclaredName);
    }

    [Test]
    public void MissingReturnIsFound()
    {
      // NoReturn falls off its end when a <= 0, so the flag is set. OnBothBranches returns on its
      // only path, so the flag stays clear. Each call builds a fresh inspector.
      Assert.IsTrue(Inspect("NoReturn").ReturnIsMissed);
      Assert.IsFalse(Inspect("OnBothBranches").ReturnIsMissed);
    }
  }

  /// <summary>Finds a declaration by its name in a file.</summary>
  internal class Declarations : IRecursiveElementProcessor
  {
    /// <summary>
    /// The declared name searched for.
    /// </summary>
    private string myName;
    /// <summary>
    /// The first matching declaration, or null until one is found.
    /// </summary>
    private IDeclaration myFound;

    private Declarations(string name)
    {
      myName = name;
    }

    public static IDeclaration Find(IElement root, string name)
    {
      Declarations finder = new Declarations(name);
      // Walks every descendant of root with this processor. The assert then fails the test, with
      // the name as its message, when nothing matched, so Find never returns null.
      root.ProcessDescendants(finder);
      Assert.IsNotNull(finder.myFound, name);
      return finder.myFound;
    }

    /// <summary>
    /// Once a match is found no interior is entered and processing reports finished, so the first
    /// declaration in tree order wins and the walk stops early.
    /// </summary>
    public bool InteriorShouldBeProcessed(IElement element) { return myFound == null; }
    public bool ProcessingIsFinished { get { return myFound != null; } }

    public void ProcessBeforeInterior(IElement element)
    {
      IDeclaration declaration = element as IDeclaration;
      // The null check keeps the first match even if the walker calls this method again after a
      // match.
      if (myFound == null && declaration != null && declaration.DeclaredName == myName)
        myFound = declaration;
    }

    public void ProcessAfterInterior(IElement element) { }
  }
}
