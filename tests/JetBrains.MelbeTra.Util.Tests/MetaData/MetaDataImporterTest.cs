/*
 * Compiles a small C# assembly once per fixture into a fresh temp folder, then opens it and a .NET
 * Framework reference assembly through MetaDataImporter. The tests check the types, members,
 * constants and inheritance the importer reports against what the source declares. Compile must
 * run first, because ReadsTypesAndMembers and MissingFileIsNotLoaded use the myFolder and
 * myAssemblyPath it sets, and Delete removes the whole folder afterwards. Each test disposes its
 * importer through using.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using JetBrains.MelbeTra.Util.MetaData;
using Microsoft.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests.MetaData
{
  /// <summary>
  /// MetaDataImporter (the reader the engine uses for referenced assemblies) reads an assembly's
  /// types and members as MD*Info, over the managed metadata reader of stubs/CorMetaData.
  /// </summary>
  [TestFixture]
  public class MetaDataImporterTest
  {
    /// <summary>
    /// The source holds one of each kind the test checks: an enum with explicit values, a delegate,
    /// a class whose base is not Object, a constant of enum type, an event, a virtual method with a
    /// ref array parameter, a read-only property and a nested class.
    /// </summary>
    private const string Source = @"
namespace Shapes
{
  public enum Kind { Round = 1, Square = 4 }

  public delegate void ChangedHandler(object sender);

  public class Shape : System.Exception
  {
    public const Kind Default = Kind.Square;
    public event ChangedHandler Changed;
    public virtual int Corners(string name, ref double[,] sizes) { return 0; }
    public string Label { get { return null; } }
    public class Part { }
  }
}";

    private string myFolder;
    private string myAssemblyPath;

    [OneTimeSetUp]
    public void Compile()
    {
      // A GUID in the folder name keeps repeated or parallel runs from sharing the folder, which
      // Delete later removes recursively.
      myFolder = Path.Combine(Path.GetTempPath(), "mdimporter-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myFolder);
      myAssemblyPath = Path.Combine(myFolder, "Shapes.dll");
      // The reference list is empty because the source uses only System types.
      CompilerParameters parameters = new CompilerParameters(new string[0], myAssemblyPath);
      CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Source);
      Assert.IsFalse(results.Errors.HasErrors, "test assembly compiles");
    }

    [OneTimeTearDown]
    public void Delete()
    {
      Directory.Delete(myFolder, true);
    }

    private static string FrameworkFile(string name)
    {
      // NUGET_PACKAGES, when set, replaces the default global packages folder under the user
      // profile, as NuGet itself treats it.
      string packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES")
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget/packages");
      string file = Path.Combine(packages, "microsoft.netframework.referenceassemblies.net48/1.0.3/build/.NETFramework/v4.8", name);
      // Assume.That makes the test inconclusive rather than failed when the reference assembly
      // package is not restored on the machine.
      Assume.That(File.Exists(file), "reference assembly " + file);
      return file;
    }

    [Test]
    public void ReadsTypesAndMembers()
    {
      using (MetaDataImporter importer = new MetaDataImporter(new[] {new FileInfo(myAssemblyPath)}))
      {
        MDAssembly assembly = importer.GetAssembly(myAssemblyPath);
        Assert.AreEqual("Shapes", assembly.AssemblyName.Name);
        CollectionAssert.AreEquivalent(new[] {"Shapes.Kind", "Shapes.ChangedHandler", "Shapes.Shape", "Shapes.Shape+Part"},
          assembly.GetTypes().Select(type => type.FullName).ToArray());

        MDTypeInfo shape = assembly.GetTypeInfoByFullName("Shapes.Shape");
        Assert.AreEqual("System.Exception", shape.BaseType.FullName);
        Assert.AreEqual("Shapes.Shape+Part", shape.GetNestedTypes().Single().FullName);

        MDMethodInfo corners = shape.GetMethod("Corners");
        Assert.IsTrue(corners.IsVirtual && corners.IsPublic);
        Assert.AreEqual("System.Int32", corners.ReturnType.FullName);
        // The ref double[,] parameter still reports its plain name; only the first parameter's
        // type is checked.
        Assert.AreEqual(new[] {"name", "sizes"}, corners.GetParameters().Select(parameter => parameter.Name).ToArray());
        Assert.AreEqual("System.String", corners.GetParameters()[0].ParameterType.FullName);

        Assert.AreEqual("Label", shape.GetProperties().Single().Name);
        MDEventInfo changed = shape.GetEvent("Changed");
        Assert.AreEqual("Shapes.ChangedHandler", changed.EventHandlerType.FullName);
        Assert.AreEqual("add_Changed", changed.AddMethod.Name);
        // Default is declared as Kind.Square, whose underlying value is 4, so the constant reads
        // back as that number.
        Assert.AreEqual(4, shape.GetField("Default").GetValue());
        Assert.IsTrue(assembly.GetTypeInfoByFullName("Shapes.Kind").IsEnum);
        // An unknown name yields null rather than an exception.
        Assert.IsNull(assembly.GetTypeInfoByFullName("Shapes.Missing"));
      }
    }

    [Test]
    public void ReadsFrameworkAssembly()
    {
      // Only mscorlib is given, and GetCorAssembly is expected to return that file's assembly.
      using (MetaDataImporter importer = new MetaDataImporter(new[] {new FileInfo(FrameworkFile("mscorlib.dll"))}))
      {
        MDAssembly mscorlib = importer.GetCorAssembly();
        MDTypeInfo text = mscorlib.GetTypeInfoByFullName("System.String");
        Assert.IsTrue(text.IsClass && text.IsSealed);
        Assert.IsTrue(text.GetImplementedInterfaces().Any(type => type.FullName == "System.IComparable"));
        // The field value is compared with the running framework's own DayOfWeek, so the reference
        // assembly and the runtime have to agree on it.
        Assert.AreEqual((int) DayOfWeek.Saturday, mscorlib.GetTypeInfoByFullName("System.DayOfWeek").GetField("Saturday").GetValue());
        // Here an interface's BaseType is expected to be System.Object, unlike
        // System.Type.BaseType, which is null for interfaces, and the two lookups must give equal
        // MDTypeInfo objects.
        Assert.AreEqual(mscorlib.GetTypeInfoByFullName("System.Object"), mscorlib.GetTypeInfoByFullName("System.ICloneable").BaseType);
      }
    }

    [Test]
    public void MissingFileIsNotLoaded()
    {
      // An importer with no files; loading a path that does not exist gives null instead of
      // throwing.
      using (MetaDataImporter importer = new MetaDataImporter())
        Assert.IsNull(importer.LoadFrom(new FileInfo(Path.Combine(myFolder, "Missing.dll"))));
    }
  }
}
