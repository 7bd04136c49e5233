/*
 * Loads Main.dll, built with Lib.dll into a folder once per fixture, through a MetadataLoader that
 * also searches the framework reference assemblies. Each test gets its own loader in SetUp, which
 * TearDown disposes. The tests check the type model the loader builds: members, generic
 * parameters, attribute arguments, qualified-name lookup and equality. They also check resolution
 * of the Lib reference, and what happens when that file is absent.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.MelbeTra.Metadata.Reader.API;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Metadata.Tests
{
  /// <summary>
  /// MetadataLoader over a folder: an assembly's types with their members, attributes and generic
  /// parameters, types found by qualified name, referenced assemblies resolved from the folders.
  /// </summary>
  [TestFixture]
  public class MetadataLoaderTest : TestAssemblyFolder
  {
    /// <summary>
    /// Recreated before every test, so type instances compared with AreSame come from one loader.
    /// </summary>
    private MetadataLoader myLoader;
    private IMetadataAssembly myMain;

    [SetUp]
    public void Load()
    {
      // The two folders are where referenced assemblies are looked for: Lib.dll from the test
      // folder, mscorlib and System from the reference package.
      myLoader = new MetadataLoader(myFolder, TestAssemblies.FrameworkFolder);
      myMain = myLoader.LoadFrom(Path.Combine(myFolder, "Main.dll"), false);
    }

    [TearDown]
    public void Dispose()
    {
      myLoader.Dispose();
    }

    private IMetadataTypeInfo Type(string name)
    {
      // Single throws when the name is absent or appears twice, so a test fails at the lookup
      // rather than later.
      return myMain.GetTypes().Single(type => type.FullyQualifiedName == name);
    }

    [Test]
    public void ListsTypesWithMembersAttributesAndGenericParameters()
    {
      Assert.AreEqual("Main", myMain.AssemblyName.Name);
      Assert.AreEqual(new Version(1, 2, 3, 4), myMain.AssemblyName.Version);
      // A subset check, so any further types in the assembly do not break the test. Nested types
      // are named with '+', and generic ones carry their arity after a backtick.
      CollectionAssert.IsSubsetOf(new[] {"X.Y.C", "X.Y.A`1", "X.Y.B`2", "X.Y.B`2+Nested", "X.Y.Color", "X.Y.Derived"},
        myMain.GetTypes().Select(type => type.FullyQualifiedName).ToArray());

      IMetadataTypeInfo a = Type("X.Y.A`1");
      Assert.AreEqual("T", a.GenericParameters.Single().Name);
      IMetadataMethod get = a.GetMethods().Single(method => method.Name == "Get");
      Assert.AreEqual("T", get.ReturnType.PresentableName);
      Assert.AreEqual(new[] {"index", "name"}, get.Parameters.Select(parameter => parameter.Name).ToArray());
      // The out string parameter is read as a reference type wrapping the string, while the int
      // parameter is a plain class type.
      Assert.IsTrue(get.Parameters[1].IsOut && get.Parameters[1].Type is IMetadataReferenceType);
      Assert.AreEqual("System.Int32", ((IMetadataClassType) get.Parameters[0].Type).Type.FullyQualifiedName);
      // The const field's literal comes back as the boxed int 42.
      Assert.AreEqual(42, a.GetFields().Single(field => field.Name == "Answer").GetLiteralValue());
      Assert.AreEqual("Changed", a.GetEvents().Single().Name);

      IMetadataTypeInfo b = Type("X.Y.B`2");
      // B`2 derives from A<T>, so its base is A`1 with B's own T as the argument.
      Assert.AreEqual(a, b.Base.Type);
      Assert.AreEqual("T", b.Base.Arguments.Single().PresentableName);
      Assert.AreEqual("System.IComparable", b.Interfaces.Single().Type.FullyQualifiedName);
      IMetadataProperty name = b.GetProperties().Single();
      Assert.AreEqual(new[] {"get_Name", "set_Name"}, new[] {name.Getter.Name, name.Setter.Name});
      Assert.AreEqual("X.Y.B`2+Nested", b.GetNestedTypes().Single().FullyQualifiedName);

      IMetadataCustomAttribute mark = Type("X.Y.Derived").GetCustomAttributes("X.Y.MarkAttribute").Single();
      // Color is byte-based, so Color.Green (2) is read as the byte 2, not as an enum value.
      Assert.AreEqual(new object[] {"hello", (byte) 2}, mark.ConstructorArguments);
      Assert.AreEqual("Level", mark.InitializedFields.Single().Field.Name);
      Assert.AreEqual(3, mark.InitializedFields.Single().Value);
    }

    [Test]
    public void FindsTypesByQualifiedName()
    {
      // Generic arguments go in square brackets separated by commas and may nest: B`2 gets A`1[C]
      // and C.
      IMetadataClassType type = (IMetadataClassType) myMain.GetTypeFromQualifiedName("X.Y.B`2[X.Y.A`1[X.Y.C],X.Y.C]", false);
      Assert.AreSame(Type("X.Y.B`2"), type.Type);
      Assert.AreSame(Type("X.Y.A`1"), ((IMetadataClassType) type.Arguments[0]).Type);
      Assert.AreSame(Type("X.Y.B`2+Nested"), myMain.GetTypeInfoFromQualifiedName("X.Y.B`2+Nested", false));
    }

    /// <summary>
    /// A named argument of an enum type names its type before the member; a null array is a count of all ones.
    /// </summary>
    [Test]
    public void ReadsEnumAndNullArrayNamedArguments()
    {
      IMetadataCustomAttribute mark = Type("X.Y.Painted").GetCustomAttributes("X.Y.MarkAttribute").Single();
      // Named arguments come back in the order written in the attribute, and Levels = null is
      // still listed with a null value.
      Assert.AreEqual(new[] {"Shade", "Levels", "Level"}, mark.InitializedFields.Select(field => field.Field.Name).ToArray());
      Assert.AreEqual(new object[] {(byte) 2, null, 5}, mark.InitializedFields.Select(field => field.Value).ToArray());
    }

    [Test]
    public void GenericTypesWithEqualArgumentsAreEqual()
    {
      IMetadataType first = myMain.GetTypeFromQualifiedName("X.Y.A`1[X.Y.C]", false);
      IMetadataType second = myMain.GetTypeFromQualifiedName("X.Y.A`1[X.Y.C]", false);
      // The two lookups build separate objects, so this checks value equality and matching hash
      // codes, not identity.
      Assert.AreEqual(first, second);
      Assert.AreEqual(first.GetHashCode(), second.GetHashCode());
    }

    [Test]
    public void ResolvesReferencedAssembly()
    {
      // Base comes from Lib.dll, found in the test folder, and Base's own base in turn from
      // mscorlib in the framework folder.
      IMetadataClassType baseType = Type("X.Y.Derived").Base;
      Assert.AreEqual("Lib.Base", baseType.Type.FullyQualifiedName);
      Assert.AreEqual("Lib", baseType.Type.DeclaringAssemblyName.Name);
      Assert.IsTrue(baseType.Type.GetMethods().Any(method => method.Name == "get_Size"));
      Assert.AreEqual("System.Object", baseType.Type.Base.Type.FullyQualifiedName);
    }

    [Test]
    public void ReadsFrameworkAssembly()
    {
      IMetadataAssembly system = myLoader.LoadFrom(Path.Combine(TestAssemblies.FrameworkFolder, "System.dll"), false);
      IMetadataTypeInfo uri = system.GetTypeInfoFromQualifiedName("System.Uri", false);
      Assert.IsTrue(uri.IsPublic && uri.IsClass);
      Assert.IsTrue(uri.Interfaces.Any(type => type.Type.FullyQualifiedName == "System.Runtime.Serialization.ISerializable"));
      Assert.AreEqual("mscorlib", uri.Base.Type.DeclaringAssemblyName.Name);

      IMetadataClassType dictionary = (IMetadataClassType) system.GetTypeFromQualifiedName(
        "System.Collections.Generic.Dictionary`2+Enumerator[[System.String, mscorlib],[System.Uri, System]]", true);
      Assert.AreEqual(new[] {"TKey", "TValue"}, dictionary.Type.GenericParameters.Select(parameter => parameter.Name).ToArray());
      Assert.IsTrue(dictionary.Type.GetMethods().Any(method => method.Name == "MoveNext"));
      // The Uri argument inside the generic name resolves to the very type info loaded above from
      // System.dll.
      Assert.AreSame(uri, ((IMetadataClassType) dictionary.Arguments[1]).Type);
    }

    [Test]
    public void MissingFileLoadsNothing()
    {
      // An absent file gives null rather than an exception.
      Assert.IsNull(myLoader.LoadFrom(Path.Combine(myFolder, "Missing.dll"), false));
    }

    [Test]
    public void UnresolvedReferenceKeepsTheNameOnly()
    {
      // Only Main.dll is copied here, so Lib.dll cannot be found from this folder.
      string folder = Path.Combine(myFolder, "alone");
      Directory.CreateDirectory(folder);
      File.Copy(Path.Combine(myFolder, "Main.dll"), Path.Combine(folder, "Main.dll"), true);
      using (MetadataLoader loader = new MetadataLoader(folder, TestAssemblies.FrameworkFolder))
      {
        IMetadataTypeInfo derived = loader.LoadFrom(Path.Combine(folder, "Main.dll"), false).GetTypeInfoFromQualifiedName("X.Y.Derived", false);
        Assert.AreEqual("Lib.Base", derived.Base.Type.FullyQualifiedName);
        // Without Lib.dll the base type keeps its name but has no members. Derived's own override
        // of get_Size is still read from Main.dll.
        Assert.IsEmpty(derived.Base.Type.GetMethods());
        Assert.IsTrue(derived.GetMethods().Any(method => method.Name == "get_Size"));
      }
    }

    [Test]
    public void BadTypeNameIsRefused()
    {
      // The bracket is never closed, so parsing the name throws ArgumentException.
      Assert.Throws<ArgumentException>(() => myMain.GetTypeFromQualifiedName("X.Y.B`2[X.Y.C", false));
    }
  }
}
