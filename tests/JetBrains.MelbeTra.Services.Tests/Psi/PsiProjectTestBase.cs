/*
 * Builds a small project for the PSI fixtures. Once per fixture it writes ShapesSource,
 * SquareSource and any ExtraFiles pairs into a fresh temporary directory, creates a test solution
 * and project holding them plus a framework assembly reference, and opens it in the started test
 * shell. Teardown closes the solution, shuts down and releases the shell, and deletes the
 * directory. The helpers give project items, PSI files, text offsets and every reference in a
 * subtree. Derived fixtures find things by the position of text in the two sources, so editing
 * them can break those assertions.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// A small C# project on disk (a base class, an interface, a using alias, calls into mscorlib),
  /// opened as a TestSolution in the test shell, with mscorlib and System from the framework.
  /// </summary>
  public abstract class PsiProjectTestBase
  {
    /// <summary>
    /// An interface, an abstract class implementing it, a constant (10 * 2 + 1 = 21), a
    /// constructor, an abstract Area and a virtual Describe; neither Describe nor the constructor
    /// is used in this file.
    /// </summary>
    protected const string ShapesSource =
      "using System;\n" +
      "\n" +
      "namespace Sample\n" +
      "{\n" +
      "  public interface IShape\n" +
      "  {\n" +
      "    int Area();\n" +
      "  }\n" +
      "\n" +
      "  public abstract class Shape : IShape\n" +
      "  {\n" +
      "    public const int Max = 10 * 2 + 1;\n" +
      "    protected string myName;\n" +
      "\n" +
      "    public Shape(string name)\n" +
      "    {\n" +
      "      myName = name;\n" +
      "    }\n" +
      "\n" +
      "    public abstract int Area();\n" +
      "\n" +
      "    public virtual string Describe(int width)\n" +
      "    {\n" +
      "      return myName.ToUpper() + Area() + width;\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    /// <summary>
    /// Fixtures locate text here by occurrence: "WriteLine" appears twice, first with a string
    /// argument and then with an int. "Max" appears first in Math.Max and then in Shape.Max. The
    /// first "Col." is in Main, and the first "side;" is the parameter use in the constructor.
    /// </summary>
    protected const string SquareSource =
      "using System;\n" +
      "using Col = System.Collections;\n" +
      "\n" +
      "namespace Sample\n" +
      "{\n" +
      "  public class Square : Shape\n" +
      "  {\n" +
      "    private int mySide;\n" +
      "\n" +
      "    public Square(int side) : base(\"square\")\n" +
      "    {\n" +
      "      mySide = side;\n" +
      "    }\n" +
      "\n" +
      "    public override int Area()\n" +
      "    {\n" +
      "      return mySide * mySide;\n" +
      "    }\n" +
      "\n" +
      "    public static void Main(string[] args)\n" +
      "    {\n" +
      "      Col.ArrayList list = new Col.ArrayList();\n" +
      "      Square square = new Square(args.Length);\n" +
      "      list.Add(square);\n" +
      "      Console.WriteLine(square.Describe(2));\n" +
      "      Console.WriteLine(Math.Max(square.Area(), Shape.Max));\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    /// <summary>
    /// Unique per fixture instance; deleted with everything in it at teardown.
    /// </summary>
    private string myDirectory;
    private TestSolution mySolution;
    private TestProject myProject;

    protected TestSolution Solution { get { return mySolution; } }
    protected TestProject Project { get { return myProject; } }
    /// <summary>
    /// Looked up from the solution on every access rather than stored.
    /// </summary>
    protected PsiManager Manager { get { return PsiManager.GetInstance(mySolution); } }

    /// <summary>Extra files of a fixture: name, text pairs.</summary>
    protected virtual string[] ExtraFiles { get { return new string[0]; } }

    [OneTimeSetUp]
    public void OpenSolution()
    {
      // The shell must be initialized and started first, because the solution is created through
      // its ProjectManager.
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      // The GUID keeps fixtures, and repeated runs, from writing into the same directory.
      myDirectory = Path.Combine(Path.GetTempPath(), "psi-" + GetType().Name + "-" + System.Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myDirectory);
      // A flat list of name and text pairs; the loop below steps by two, writing each file to disk
      // before adding it to the project.
      ArrayList files = new ArrayList(new string[] {"Shapes.cs", ShapesSource, "Square.cs", SquareSource});
      files.AddRange(ExtraFiles);

      mySolution = (TestSolution) TheShell.Instance.ProjectManager.CreateSolution(Path.Combine(myDirectory, "test.sln"));
      myProject = (TestProject) mySolution.CreateProject("TestProject");
      for (int i = 0; i < files.Count; i += 2)
      {
        string path = Path.Combine(myDirectory, (string) files[i]);
        File.WriteAllText(path, (string) files[i + 1]);
        myProject.CreateProjectFile(path);
      }
      // References the assembly that defines System.Uri, found through its location on disk.
      myProject.AddAssemblyReference(typeof (System.Uri).Assembly.Location);
      // Opened only after every file and the reference have been added.
      mySolution.OpenSolution();
    }

    [OneTimeTearDown]
    public void CloseSolution()
    {
      // Skips closing when setup stopped before the solution was created.
      if (mySolution != null)
      {
        TheShell.Instance.ProjectManager.CloseSolution(mySolution);
      }
      TheShell.Instance.Shutdown();
      TheShell.Release();
      Directory.Delete(myDirectory, true);
    }

    protected IProjectItem Item(string name)
    {
      return myProject.GetSubItem(name);
    }

    protected IFile PsiFile(string name)
    {
      IProjectItem item = Item(name);
      // The file name is the failure message when the project has no such item.
      Assert.IsNotNull(item, name);
      return Manager.GetPsiFile(item);
    }

    /// <summary>The offset of the n-th occurrence (from 0) of a text in a file's source.</summary>
    protected static int OffsetOf(string source, string text, int occurrence)
    {
      // Starts at -1 so the first search begins at 0; each later search begins one past the
      // previous match. For example, in "aXbXc" the second "X" (occurrence 1) gives -1, then 1,
      // then 3.
      int offset = -1;
      for (int i = 0; i <= occurrence; i++)
      {
        offset = source.IndexOf(text, offset + 1);
      }
      // Fails when the last search found nothing.
      Assert.GreaterOrEqual(offset, 0, text);
      return offset;
    }

    protected static int OffsetOf(string source, string text)
    {
      return OffsetOf(source, text, 0);
    }

    /// <summary>Every reference in the subtree, in document order.</summary>
    protected static IReference[] AllReferences(IElement root)
    {
      // Walks every descendant of root; the collector gathers references before descending, which
      // gives document order.
      ReferenceCollector collector = new ReferenceCollector();
      root.ProcessDescendants(collector);
      return (IReference[]) collector.References.ToArray(typeof (IReference));
    }

    /// <summary>
    /// Descends into every element, never finishes early, and adds each element's references before
    /// those of its children.
    /// </summary>
    private class ReferenceCollector : IRecursiveElementProcessor
    {
      public ArrayList References = new ArrayList();

      public bool InteriorShouldBeProcessed(IElement element) { return true; }
      public bool ProcessingIsFinished { get { return false; } }
      public void ProcessBeforeInterior(IElement element) { References.AddRange(element.GetReferences()); }
      public void ProcessAfterInterior(IElement element) { }
    }
  }
}
