/*
 * Runs Degenerator.exe under mono as a separate process on a fresh copy of the sample solution for
 * each test, then checks its console output and the files it rewrote. Set-up copies the sample to
 * a unique temporary folder and tear-down deletes it, so each test may change files freely.
 * Rewritten files are parsed by the engine's parser to find errors or C# 2.0 constructs. Some
 * tests also compile them with mcs as ISO-1 and run the result, comparing its output with Printed.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using NUnit.Framework;

namespace Degenerator.Tests
{
  /// <summary>
  /// Degenerator.exe run as a program on a C# 2.0 solution (Data/Sample: a partial class in two
  /// files using List and Dictionary, a program with anonymous methods (one reading an outer
  /// field, one changing a captured local), Stack, List, a foreach over a Dictionary's pairs, using
  /// the class from another project): what it writes parses as C# 1.x with no errors, mcs compiles
  /// it as ISO-1 and the program prints what the C# 2.0 one prints.
  /// </summary>
  [TestFixture]
  public class DegeneratorTest
  {
    /// <summary>
    /// The first line joins "answer ", top, apples and inventory.CountOf("apples"); the second is
    /// the map's one pair. Line ends are compared as \n.
    /// </summary>
    private const string Printed = "answer 42 42 40\ncalls 1";
    /// <summary>
    /// The current test's own copy of the sample; SampleFile and Run resolve against it.
    /// </summary>
    private string myFolder;

    [SetUp]
    public void CopySample()
    {
      // A new GUID per test gives each run its own folder, so tests never share files.
      myFolder = Path.Combine(Path.GetTempPath(), "degenerator-" + System.Guid.NewGuid().ToString("N"));
      // The sample is read from the test binaries' folder; only the copy gets rewritten.
      Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", "Sample"), myFolder);
    }

    [TearDown]
    public void DeleteSample()
    {
      // The recursive delete also removes Core.dll and App.exe, which the compiling tests write
      // into the copy.
      Directory.Delete(myFolder, true);
    }

    /// <summary>
    /// Copies a tree recursively. File.Copy throws on an existing target, but the target folder is
    /// newly created.
    /// </summary>
    private static void Copy(string from, string to)
    {
      Directory.CreateDirectory(to);
      foreach (string file in Directory.GetFiles(from))
        File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
      foreach (string directory in Directory.GetDirectories(from))
        Copy(directory, Path.Combine(to, Path.GetFileName(directory)));
    }

    private string SampleFile(string name)
    {
      // Names are written with '/', which becomes the platform's separator, e.g. App/Program.cs
      // becomes App\Program.cs on Windows.
      return Path.Combine(myFolder, name.Replace('/', Path.DirectorySeparatorChar));
    }

    /// <summary>Runs a program in the sample's folder; its exit code, its output in output.</summary>
    private int Run(string program, string arguments, out string output)
    {
      ProcessStartInfo info = new ProcessStartInfo(program, arguments);
      info.WorkingDirectory = myFolder;
      info.UseShellExecute = false;
      info.RedirectStandardOutput = true;
      info.RedirectStandardError = true;
      using (Process process = Process.Start(info))
      {
        // Both streams are read asynchronously before waiting, so a child that fills one pipe
        // while the other is being read cannot stall.
        System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
        System.Threading.Tasks.Task<string> text = process.StandardOutput.ReadToEndAsync();
        // Two minutes at most; a process still running is killed, and the test fails with whatever
        // it had printed.
        if (!process.WaitForExit(120000))
        {
          process.Kill();
          Assert.Fail(program + " " + arguments + " did not end: " + text.Result + error.Result);
        }
        // The wait without a timeout precedes reading Result; error text is appended after
        // standard output.
        process.WaitForExit();
        output = text.Result + error.Result;
        return process.ExitCode;
      }
    }

    private string Degenerate(string arguments)
    {
      string output;
      // The path is quoted so that a folder with spaces stays one argument.
      int exitCode = Run("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "Degenerator.exe") + "\" " + arguments, out output);
      // Success needs both exit code 0 and the summary reporting no exceptions; the tool's output
      // serves as the failure message.
      Assert.AreEqual(0, exitCode, output);
      StringAssert.Contains("It got 0 exceptions", output);
      return output;
    }

    /// <summary>
    /// The engine's parse of the file: no error elements and none of C# 2.0's constructs (type
    /// parameters and arguments, anonymous methods, partial types).
    /// </summary>
    private void AssertCSharp1(string name)
    {
      string text = File.ReadAllText(SampleFile(name));
      IFileNode file = ParserService.ParseFileEx(text.ToCharArray(), LanguageType.CSHARP, true);
      ArrayList found = new ArrayList();
      Collect(file, found);
      // The tree must give back the exact text, so nothing was dropped while parsing.
      Assert.AreEqual(text, file.GetText(), name);
      Assert.IsEmpty(found, name + ":\n" + text);
    }

    /// <summary>
    /// Walks the whole tree depth-first through FirstChild and NextSibling. It records parse errors
    /// with their offsets, type parameters or arguments, anonymous methods and partial class-like
    /// declarations.
    /// </summary>
    private static void Collect(ITreeNode node, ArrayList found)
    {
      if (node is IErrorElementNode)
        found.Add("error: " + ((IErrorElementNode) node).ErrorDescription + " at " + node.GetStartOffset());
      if (node is ITypeArgumentListNode || node is ITypeParameter || node is IAnonymousMethodExpressionNode)
        found.Add("C# 2.0: " + node.GetText());
      if (node is IClassLikeDeclaration && ((IClassLikeDeclaration) node).IsPartial)
        found.Add("partial: " + ((IClassLikeDeclarationNode) node).NameIdentifier.GetText());
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        Collect(child, found);
    }

    /// <summary>mcs -langversion:ISO-1 compiles Core and App; App prints what the sample prints.</summary>
    private void AssertCompilesAsIso1AndRuns()
    {
      string output;
      string core = SampleFile("Core.dll");
      // Core is built first as a library, since App references it with -r; a nonzero exit fails
      // with mcs's messages.
      Assert.AreEqual(0, Run("mcs", "-langversion:ISO-1 -target:library -out:" + core + " Core/Inventory.cs Core/Inventory.Report.cs", out output), output);
      Assert.AreEqual(0, Run("mcs", "-langversion:ISO-1 -r:" + core + " -out:" + SampleFile("App.exe") + " App/Program.cs", out output), output);
      // App.exe runs in the sample folder and must exit 0, which Main returns only when top equals
      // apples.
      Assert.AreEqual(0, Run("mono", "App.exe", out output), output);
      // Trim and the removal of \r make the comparison independent of line ends.
      Assert.AreEqual(Printed, output.Trim().Replace("\r", ""));
    }

    [Test]
    public void NoArguments_PrintUsage_AndGiveMinusOne()
    {
      string output;
      int exitCode = Run("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "Degenerator.exe") + "\"", out output);

      // A process exit of -1 can be reported as 255; the sbyte cast turns 255 back into -1.
      Assert.AreEqual(-1, (sbyte) exitCode, output);
      StringAssert.Contains("[/solution=...] [/file=file.cs]", output);
      StringAssert.Contains("[/project=<prj1>,...,<prjn>] [/file=file.cs]", output);
    }

    [Test]
    public void Solution_IsRewrittenAsCSharp11()
    {
      string output;
      // The sample is C# 2.0: as ISO-1, mcs refuses it.
      Assert.AreNotEqual(0, Run("mcs", "-langversion:ISO-1 -target:library -out:" + SampleFile("Core.dll") + " Core/Inventory.cs Core/Inventory.Report.cs", out output), output);
      // Kept to show at the end that Program.cs did change.
      string original = File.ReadAllText(SampleFile("App/Program.cs"));

      output = Degenerate("/solution=Sample.sln");

      // Three files change: both parts of Inventory and Program.cs.
      StringAssert.Contains("Changed files count: 3", output);
      foreach (string name in new string[] {"Core/Inventory.cs", "Core/Inventory.Report.cs", "App/Program.cs"})
        AssertCSharp1(name);
      string program = File.ReadAllText(SampleFile("App/Program.cs"));
      // Generic collections become their System.Collections counterparts, with casts on what they
      // return; ToArray is given the element type.
      StringAssert.Contains("System.Collections.Stack stack = new System.Collections.Stack();", program);
      StringAssert.Contains("int top = ((int)stack.Pop());", program);
      StringAssert.Contains("((string[])names.ToArray(typeof(string)))", program);
      StringAssert.Contains("System.Collections.ArrayList counts = inventory.Counts();", program);
      // The anonymous method reaches myOffset through externalClass, which refers to the enclosing
      // instance.
      StringAssert.Contains("return x + externalClass.myOffset;", program);
      // A captured local is a field of the anonymous methods' class.
      StringAssert.Contains("delegateClassInstance.calls = calls;", program);
      StringAssert.Contains("public int calls;", program);
      // The foreach over pairs becomes one over DictionaryEntry, with Key and Value cast back to
      // string and int.
      StringAssert.Contains("foreach (System.Collections.DictionaryEntry pair in map)", program);
      StringAssert.Contains("((string)pair.Key) + \" \" + ((int)pair.Value)", program);
      StringAssert.DoesNotContain("Generic", program);
      // The parts of the partial class are one class in the first part's file.
      string inventory = File.ReadAllText(SampleFile("Core/Inventory.cs"));
      StringAssert.Contains("public class Inventory : IComparable", inventory);
      StringAssert.Contains("public int CompareTo(object other)", inventory);
      StringAssert.Contains("private System.Collections.Hashtable myIndex = new System.Collections.Hashtable();", inventory);
      // Checked as plain text: the word class must not appear anywhere in that file.
      StringAssert.DoesNotContain("class", File.ReadAllText(SampleFile("Core/Inventory.Report.cs")));
      Assert.AreNotEqual(original, program);
      // Finally, the rewritten sample must compile as ISO-1 and print the same lines.
      AssertCompilesAsIso1AndRuns();
    }

    [Test]
    public void FieldInitializer_EachAnonymousMethodKeepsItsBody()
    {
      string file = SampleFile("App/Program.cs");
      // Adds a static field whose initializer holds two anonymous methods with the bodies x + 1
      // and x * 3, both of which must still appear afterwards.
      File.WriteAllText(file, File.ReadAllText(file).Replace("private int myOffset = 1;",
        "private int myOffset = 1;\n    private static int ourSteps = Apply(delegate(int x) { return x + 1; }, 1) + Apply(delegate(int x) { return x * 3; }, 1);"));

      // /file restricts the run to Program.cs.
      Degenerate("/solution=Sample.sln /file=Program.cs");

      AssertCSharp1("App/Program.cs");
      string program = File.ReadAllText(file);
      StringAssert.Contains("return x + 1;", program);
      StringAssert.Contains("return x * 3;", program);
    }

    [Test]
    public void GenericPartialClass_KeepsItsTypeParametersAndConstraints()
    {
      string inventory = SampleFile("Core/Inventory.cs");
      string report = SampleFile("Core/Inventory.Report.cs");
      // Adds a generic partial class Box<T> ahead of Inventory in both files; only the second part
      // carries the constraint.
      File.WriteAllText(inventory, File.ReadAllText(inventory).Replace("  public partial class Inventory",
        "  public partial class Box<T>\n  {\n    public T Value;\n  }\n\n  public partial class Inventory"));
      File.WriteAllText(report, File.ReadAllText(report).Replace("  public partial class Inventory",
        "  public partial class Box<T> where T : IComparable\n  {\n    public T Get()\n    {\n      return Value;\n    }\n  }\n\n  public partial class Inventory"));

      Degenerate("/solution=Sample.sln");

      // Merged into the first file, Box keeps its type parameter and takes the constraint from the
      // other part.
      StringAssert.Contains("public class Box<T> where T : IComparable", File.ReadAllText(inventory));
      string output;
      // Compiled without -langversion:ISO-1, since Box stays generic; the merged code must still
      // build.
      Assert.AreEqual(0, Run("mcs", "-target:library -out:" + SampleFile("Core.dll") + " Core/Inventory.cs Core/Inventory.Report.cs", out output), output);
    }

    [Test]
    public void Projects_AreRewrittenInASolutionOfTheirOwn()
    {
      // Projects are given as a comma-separated list of .csproj paths, from which the tool builds
      // a solution in memory.
      string output = Degenerate("/project=Core/Core.csproj,App/App.csproj");

      StringAssert.Contains("In-memory Solution Created", output);
      StringAssert.Contains("Changed files count: 3", output);
      foreach (string name in new string[] {"Core/Inventory.cs", "Core/Inventory.Report.cs", "App/Program.cs"})
        AssertCSharp1(name);
      AssertCompilesAsIso1AndRuns();
    }

    [Test]
    public void File_OnlyThatFileIsRewritten()
    {
      string inventory = File.ReadAllText(SampleFile("Core/Inventory.cs"));

      string output = Degenerate("/solution=Sample.sln /file=Program.cs");

      StringAssert.Contains("Degenerating only Program.cs", output);
      StringAssert.Contains("Changed files count: 1", output);
      AssertCSharp1("App/Program.cs");
      // Inventory.cs must match its text from before the run.
      Assert.AreEqual(inventory, File.ReadAllText(SampleFile("Core/Inventory.cs")));
    }
  }

  /// <summary>JetBrains.MelbeTra.Degenerator's own fixture of the file changes its rewrites are made of.</summary>
  [TestFixture]
  public class FileChangeTestRun : JetBrains.MelbeTra.Degenerator.Test.FileChangeTest
  {
  }
}
