/*
 * Opens single assemblies through MetadataProvider.GetFromFile and walks them at the token level:
 * the assembly name and references, type definitions, generic parameters, fields with constants,
 * parameters by index, custom attributes and type references. Each access is disposed through
 * using. It also covers mscorlib from the reference package, a file whose assembly name reads as
 * null, and files without metadata.
 */
using System.IO;
using System.Linq;
using JetBrains.MelbeTra.Metadata.Access;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Metadata.Tests
{
  /// <summary>
  /// MetadataProvider.GetFromFile and the token-level queries of the IMetadataAccess it returns.
  /// </summary>
  [TestFixture]
  public class MetadataProviderTest : TestAssemblyFolder
  {
    [Test]
    public void QueriesTokens()
    {
      using (IMetadataAccess access = MetadataProvider.GetFromFile(Path.Combine(myFolder, "Main.dll")))
      {
        IMetadataAssemblyInfo assembly = access.GetAssemblyInfo();
        Assert.AreEqual("Main, Version=1.2.3.4", assembly.GetAssemblyName().FullName.Substring(0, 21));
        // The comparison ignores order; Main references mscorlib and Lib.
        CollectionAssert.AreEquivalent(new[] {"mscorlib", "Lib"}, assembly.GetReferencedAssembliesNames().Select(reference => reference.AssemblyName.Name).ToArray());

        MetadataToken a = access.GetTypeDefs().Single(type => access.GetTypeDefProperties(type).Name == "X.Y.A`1");
        Assert.AreEqual("T", access.GetGenericParamProperties(access.GetGenericParameters(a).Single()).Name);

        FieldProperties answer = access.GetFields(a).Select(access.GetFieldProperties).Single(field => field.Name == "Answer");
        Assert.AreEqual(0x08, answer.ConstantValueElementType);
        // Value points at the constant's raw bytes, and reading four of them as an int gives 42.
        Assert.AreEqual(42, System.Runtime.InteropServices.Marshal.ReadInt32(answer.Value));

        MetadataToken get = access.GetMethods(a).Single(method => access.GetMethodProperties(method).Name == "Get");
        // Index 2 is the second declared parameter of Get(int index, out string name). Index 3 is
        // past the last parameter and gives a nil token.
        Assert.AreEqual("name", access.GetParameterProperties(access.GetParameterByIndex(get, 2)).Name);
        Assert.IsTrue(access.GetParameterByIndex(get, 3).IsNil);

        MetadataToken derived = access.GetTypeDefs().Single(type => access.GetTypeDefProperties(type).Name == "X.Y.Derived");
        Assert.IsTrue(access.HasCustomAttribute(derived, "X.Y.MarkAttribute"));
        Assert.IsFalse(access.HasCustomAttribute(derived, "X.Y.Other"));
        // Lib.Base lives in another assembly, so Derived's base token points at a type reference,
        // not a definition.
        Assert.AreEqual("Lib.Base", access.GetTypeRefProperties(access.GetTypeDefProperties(derived).BaseToken).Name);
      }
    }

    [Test]
    public void QueriesFrameworkAssembly()
    {
      using (IMetadataAccess access = MetadataProvider.GetFromFile(Path.Combine(TestAssemblies.FrameworkFolder, "mscorlib.dll")))
      {
        Assert.AreEqual("mscorlib", access.GetAssemblyInfo().GetAssemblyName().Name);
        MetadataToken list = access.GetTypeDefs().Single(type => access.GetTypeDefProperties(type).Name == "System.Collections.Generic.List`1");
        // A nested type's definition carries only its short name, and several Enumerator types
        // exist, so the enclosing type picks the one inside List`1.
        MetadataToken enumerator = access.GetTypeDefs().Single(type => access.GetTypeDefProperties(type).Name == "Enumerator" && access.GetEnclosingType(type) == list);
        Assert.IsTrue(access.GetInterfaceImplementations(enumerator).Any());
      }
    }

    [Test]
    public void ModuleHasNoAssemblyName()
    {
      using (IMetadataAccess access = MetadataProvider.GetFromFile(Path.Combine(TestAssemblies.FrameworkFolder, "System.EnterpriseServices.Wrapper.dll")))
      {
        // The name reads as null, yet the file's type definitions can still be listed.
        Assert.IsNull(access.GetAssemblyInfo().GetAssemblyName().Name);
        Assert.IsNotEmpty(access.GetTypeDefs());
      }
    }

    [Test]
    public void NoMetadataGivesNull()
    {
      string text = Path.Combine(myFolder, "notes.txt");
      File.WriteAllText(text, "no assembly");
      // A file that is not an assembly and a file that does not exist both give null.
      Assert.IsNull(MetadataProvider.GetFromFile(text));
      Assert.IsNull(MetadataProvider.GetFromFile(Path.Combine(myFolder, "Missing.dll")));
    }
  }
}
