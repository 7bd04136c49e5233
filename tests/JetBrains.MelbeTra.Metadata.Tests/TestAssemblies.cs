/*
 * TestAssemblyFolder gives each derived fixture its own temporary folder of test assemblies, built
 * once before its tests and deleted after them. TestAssemblies compiles the two C# sources below
 * with CodeDom, Lib first and then Main against it. It also locates the .NET Framework 4.8
 * reference assemblies in the local NuGet package cache, or makes the calling test inconclusive
 * when they are not there.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Metadata.Tests
{
  /// <summary>
  /// A fixture over a folder of the test assemblies, built once for its tests.
  /// </summary>
  public abstract class TestAssemblyFolder
  {
    /// <summary>
    /// Set once per fixture by BuildAssemblies and shared by all of that fixture's tests.
    /// </summary>
    protected string myFolder;

    [OneTimeSetUp]
    public void BuildAssemblies()
    {
      myFolder = TestAssemblies.BuildFolder();
    }

    [OneTimeTearDown]
    public void DeleteAssemblies()
    {
      Directory.Delete(myFolder, true);
    }
  }

  /// <summary>
  /// Builds the small assemblies the tests read (C# compiled at test time) and finds the framework
  /// reference assemblies of the net48 reference package.
  /// </summary>
  public static class TestAssemblies
  {
    /// <summary>
    /// Size is virtual so that Derived in Main can override it across assemblies.
    /// </summary>
    public const string LibrarySource = @"
namespace Lib
{
  public class Base
  {
    public virtual int Size { get { return 1; } }
  }
}";

    /// <summary>
    /// Each declaration supplies something a test reads: the version, a constrained generic with a
    /// field, a const, an event and an out parameter. There is also a nested type, an interface, a
    /// byte enum, and attribute uses with positional, enum, null-array and int named arguments.
    /// </summary>
    public const string MainSource = @"
using System;
[assembly: System.Reflection.AssemblyVersion(""1.2.3.4"")]
namespace X.Y
{
  public class C { }

  public class A<T> where T : class
  {
    public T Value;
    public const int Answer = 42;
    public event EventHandler Changed;
    public T Get(int index, out string name) { name = null; return Value; }
  }

  public class B<T, U> : A<T>, IComparable where T : class
  {
    public class Nested { }
    public int CompareTo(object other) { return 0; }
    public string Name { get { return null; } set { } }
  }

  public enum Color : byte { Red = 1, Green = 2 }

  [AttributeUsage(AttributeTargets.All)]
  public class MarkAttribute : Attribute
  {
    public MarkAttribute(string text, Color color) { }
    public int Level;
    public Color Shade;
    public int[] Levels;
  }

  [Mark(""hello"", Color.Green, Level = 3)]
  public class Derived : Lib.Base
  {
    public override int Size { get { return 2; } }
  }

  [Mark(""paint"", Color.Red, Shade = Color.Green, Levels = null, Level = 5)]
  public class Painted { }
}";

    /// <summary>A new folder with Lib.dll and Main.dll (which references Lib).</summary>
    public static string BuildFolder()
    {
      // A GUID in "N" form makes the folder name new on each call, so fixtures never share a
      // folder.
      string folder = Path.Combine(Path.GetTempPath(), "metadata-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      // Lib.dll must exist before Main is compiled, since Main references it.
      Compile(LibrarySource, Path.Combine(folder, "Lib.dll"));
      Compile(MainSource, Path.Combine(folder, "Main.dll"), Path.Combine(folder, "Lib.dll"));
      return folder;
    }

    private static void Compile(string source, string output, params string[] references)
    {
      // This constructor takes the references first, then the output path.
      CompilerParameters parameters = new CompilerParameters(references, output);
      parameters.GenerateExecutable = false;
      CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
      // Warnings are ignored, and the first error stops the run, since Assert.Fail throws.
      foreach (CompilerError error in results.Errors)
        if (!error.IsWarning)
          Assert.Fail("Test assembly does not compile: " + error);
    }

    /// <summary>The .NET Framework 4.8 reference assemblies (mscorlib, System, ...).</summary>
    public static string FrameworkFolder
    {
      get
      {
        // NUGET_PACKAGES overrides the package cache; otherwise the cache is .nuget/packages under
        // the user profile.
        string packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES")
          ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget/packages");
        string folder = Path.Combine(packages, "microsoft.netframework.referenceassemblies.net48/1.0.3/build/.NETFramework/v4.8");
        // A missing folder makes the test inconclusive rather than failed.
        Assume.That(Directory.Exists(folder), "reference assemblies at " + folder);
        return folder;
      }
    }
  }
}
