/*
 * Checks how TypeNameParser turns reflection-style type name strings into metadata types, using a
 * stub provider that never loads an assembly. Each test parses one string and compares
 * PresentableName, and for class types also FullyQualifiedName, DeclaringAssemblyName and the
 * generic argument array. The stub resolves every name to an UnresolvedTypeInfo by splitting at
 * the first comma, so any assembly name comes only from the text.
 */
using System;
using System.Reflection;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Metadata.Reader.Tests
{
  [TestFixture]
  public class TypeNameParserTest
  {
    [Test]
    public void TestSimpleType()
    {
     var typeNameParser = new TypeNameParser("X.Y", UnresolvedTypeInfoByNameProvider.INSTANCE, false);
     var type = typeNameParser.Parse();
     Assert.IsNotNull(type, "type != null");
     var metadataClassType = type as IMetadataClassType;
     Assert.IsNotNull(metadataClassType, "metadataClassType != null");
     Assert.AreEqual("X.Y", metadataClassType.PresentableName);
     Assert.AreEqual("X.Y", metadataClassType.Type.FullyQualifiedName);
     // "X.Y" has no comma, so the stub leaves the assembly name null.
     Assert.IsNull(metadataClassType.Type.DeclaringAssemblyName, "metadataClassType.Type.DeclaringAssemblyName == null");
     Assert.AreEqual(0, metadataClassType.Arguments.Length);
    }

    [Test]
    public void TestGenericTypeType()
    {
      var typeNameParser = new TypeNameParser("B`2[A`1[X.Y.C],X.Y.C]", UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      // Unqualified bracketed arguments are printed back with a space after the separating comma.
      Assert.AreEqual("B`2[A`1[X.Y.C], X.Y.C]", type.PresentableName);
    }

    [Test]
    public void TestReferencedType()
    {
      const string qualifiedName = "X.Y, mscorlib, Version=2.1.4, PublicKeyToken=null";
      var typeNameParser = new TypeNameParser(qualifiedName, UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      var metadataClassType = type as IMetadataClassType;
      Assert.IsNotNull(metadataClassType, "metadataClassType != null");
      // With no generic arguments to reformat, the presentable name equals the input exactly.
      Assert.AreEqual(qualifiedName, metadataClassType.PresentableName);
      Assert.AreEqual("X.Y", metadataClassType.Type.FullyQualifiedName);
      Assert.AreEqual("mscorlib, Version=2.1.4, PublicKeyToken=null", metadataClassType.Type.DeclaringAssemblyName.FullName);
      Assert.AreEqual(0, metadataClassType.Arguments.Length);
    }

    [Test]
    public void TestGenericReferencedType()
    {
      const string qualifiedName = "X.Y`1[[X.Z, mscorlib]], mscorlib, Version=2.1.4, PublicKeyToken=null";
      var typeNameParser = new TypeNameParser(qualifiedName, UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      var metadataClassType = type as IMetadataClassType;
      Assert.IsNotNull(metadataClassType, "metadataClassType != null");
      // Double brackets mark an assembly-qualified argument, and the presentable form drops the
      // inner pair, giving X.Y`1[X.Z, mscorlib].
      Assert.AreEqual("X.Y`1[X.Z, mscorlib], mscorlib, Version=2.1.4, PublicKeyToken=null", metadataClassType.PresentableName);
      // The arity suffix `1 stays part of the fully qualified name.
      Assert.AreEqual("X.Y`1", metadataClassType.Type.FullyQualifiedName);
      Assert.AreEqual("mscorlib, Version=2.1.4, PublicKeyToken=null", metadataClassType.Type.DeclaringAssemblyName.FullName);
      Assert.AreEqual(1, metadataClassType.Arguments.Length);
      var argumentType = metadataClassType.Arguments[0] as IMetadataClassType;
      Assert.IsNotNull(argumentType, "argumentType != null");
      Assert.AreEqual("X.Z", argumentType.Type.FullyQualifiedName);
      // The argument's assembly text is just "mscorlib", so its FullName carries no version or key
      // parts.
      Assert.AreEqual("mscorlib", argumentType.Type.DeclaringAssemblyName.FullName);
      Assert.AreEqual(0, argumentType.Arguments.Length);
    }

    [Test]
    public void TestRealCase1()
    {
      const string qualifiedName = "B`2[[A`1[[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null],[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
      var typeNameParser = new TypeNameParser(qualifiedName, UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      var metadataClassType = type as IMetadataClassType;
      Assert.IsNotNull(metadataClassType, "metadataClassType != null");
      // Nested qualified arguments flatten in the presentable name: inner brackets vanish and the
      // two arguments are joined with ", ", so argument boundaries read the same as assembly-name
      // commas.
      Assert.AreEqual("B`2[A`1[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null, X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null",
        metadataClassType.PresentableName);
    }

    [Test]
    public void TestRealCase2()
    {
      const string qualifiedName = "B`2, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
      var typeNameParser = new TypeNameParser(qualifiedName, UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      var metadataClassType = type as IMetadataClassType;
      Assert.IsNotNull(metadataClassType, "metadataClassType != null");
      // With no argument list at all, the presentable name still shows two arguments, T0 and T1,
      // matching the arity `2.
      Assert.AreEqual("B`2[T0, T1], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null", metadataClassType.PresentableName);
      Assert.AreEqual("genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null", metadataClassType.Type.DeclaringAssemblyName.FullName);
    }

    [Test]
    public void TestRealCase3()
    {
      const string qualifiedName = "B`2[[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null],[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]][][,,], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
      var typeNameParser = new TypeNameParser(qualifiedName, UnresolvedTypeInfoByNameProvider.INSTANCE, false);
      var type = typeNameParser.Parse();
      Assert.IsNotNull(type, "type != null");
      // The array suffixes follow the assembly name in the presentable form and appear in reverse
      // order, [,,] before [].
      Assert.AreEqual("B`2[X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null, X.Y.C, genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null], genarg, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null[,,][]", type.PresentableName);
    }

    #region UnresolvedTypeInfoByNameProvider

    /// <summary>
    /// Stands in for a real lookup so the parser can be tested without loading any assembly.
    /// </summary>
    private class UnresolvedTypeInfoByNameProvider : ITypeInfoByNameProvider
    {
      /// <summary>
      /// The constructor is private, so this is the only instance.
      /// </summary>
      public static readonly UnresolvedTypeInfoByNameProvider INSTANCE = new UnresolvedTypeInfoByNameProvider();

      private UnresolvedTypeInfoByNameProvider()
      {
      }

      /// <summary>
      /// searchReferencedAssemblies is not used here.
      /// </summary>
      public IMetadataTypeInfo GetTypeInfoFromQualifiedName(string qualifiedName, bool searchReferencedAssemblies)
      {
        var indexOfComma = qualifiedName.IndexOf(',');
        AssemblyName assemblyName = null;
        if (indexOfComma >= 0)
        {
          // Everything after the first comma goes to ParseAssemblyName, so for "X.Y, mscorlib,
          // Version=2.1.4" it receives " mscorlib, Version=2.1.4" with its leading space, and the
          // type name becomes "X.Y".
          assemblyName = AssemblyIdentity.ParseAssemblyName(qualifiedName.Substring(indexOfComma + 1));
          qualifiedName = qualifiedName.Substring(0, indexOfComma);
        }
        // When there is no comma, assemblyName stays null.
        return new UnresolvedTypeInfo(qualifiedName, assemblyName);
      }
    }

    #endregion
  }
}
