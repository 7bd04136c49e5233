/*
 * Supplies the Visual Basic side of a symbol cache and of a word index, plus an NUnit fixture that
 * dumps cache contents. The cache provider walks VB files and declarations with a reused collector
 * to find declarations, turns each one into a cached part with a reused creator, and maps cached
 * parts to declared elements. Namespace parts become project namespaces, and type parts become
 * class, struct, interface, enum or delegate elements. Type parameters find their syntax again by
 * position and name among their owner's declarations. The fixture loads a .vb file for each named
 * test, writes a cache dump for every project file to a .tmp file, and then checks the dump.
 */
using System;
using System.IO;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Caches;
#pragma warning disable 0618

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  /// <summary>
  /// Declared element for a VB structure. It has no value form, and it rebuilds its constant and
  /// field lists with a fresh collector on every property read, so nothing is cached between reads.
  /// </summary>
  internal class VBStruct : VBTypeElement, IStruct
  {
    public VBStruct(string fullName, IProject project, CacheKey key) : base(fullName, project, key) { }
    public override DeclaredElementType GetElementType() => DeclaredElementType.STRUCT;
    public override void Accept(DeclaredElementVisitor visitor) => visitor.VisitStruct(this);
    public override IValue ToValue(LanguageType language) => null;
    public override string ToString() => "Struct(qualifiedName:"+QualifiedName+")";
    public IFieldBase[] Constants => new ConstantsCollector().GetFields(this);
    public IFieldBase[] Fields => new FieldsCollector().GetFields(this);
  }

  [Serializable]
  internal class VBStructPart : VBTypePart
  {
    public VBStructPart(IStructureDeclaration declaration) : base(declaration) { Refresh(declaration); }
    public VBStructPart(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    public override bool CanBeReusedForDeclaration(IDeclaration declaration) => declaration is IStructureDeclaration;
    protected override bool MayBePartOf(MultiDeclaredElementBase typeElement) => typeElement is VBStruct;

    /// <summary>
    /// Drops the link to any element that is not a VBStruct before the base refresh runs, so a part
    /// reused from another kind of type does not stay bound to that element.
    /// </summary>
    public override void Refresh(IDeclaration declaration)
    {
      if (!(MultiDeclaredElement is VBStruct))
      {
        MultiDeclaredElement = null;
      }
      base.Refresh(declaration);
    }
  }

  internal class VBSymbolCacheLanguageProvider : ISymbolCacheLanguageProvider
  {
    /// <summary>
    /// Both helpers live as long as the provider and are cleared before each walk, so every call
    /// shares this state.
    /// </summary>
    private VBNestedDeclarationsCollector myCollector = new VBNestedDeclarationsCollector();
    private VBCachedElementCreator myCreator = new VBCachedElementCreator();

    /// <summary>
    /// Changes can hold cached data only when they lie outside any IBlock (the element itself
    /// counts); changes inside a block need no cache rebuild.
    /// </summary>
    public bool CanContainCachedData(IElement elementContainingChanges) => null == elementContainingChanges.GetContainingElement(typeof(IBlock), true);
    /// <summary>
    /// The cast throws if the key resolves to a file that is not a VB file.
    /// </summary>
    public CachedFile CreateCachedFile(CacheKey key) => new VBCachedFile((IVBFile)CachedElementUtil.GetFileByKey(key), key);

    /// <summary>
    /// Non-VB files yield an empty declaration list instead of being walked.
    /// </summary>
    public System.Collections.IEnumerable GetTopLevelDeclarations(IFile file)
    {
      var vbFile = file as IVBFile;
      if (vbFile != null)
      {
        myCollector.Clear();
        vbFile.Accept(myCollector);
        return myCollector.NestedDeclarations;
      }
      return EmptyArray.DECLARATION;
    }

    /// <summary>
    /// Returns null for declarations that are not VB elements; otherwise the creator's result for
    /// this one walk.
    /// </summary>
    public CachedDeclarationBase CreateFromDeclaration(ICachedDeclaration declaration)
    {
      var vbElement = declaration as IVBElement;
      if (vbElement != null)
      {
        myCreator.Clear();
        vbElement.Accept(myCreator);
        return myCreator.Result;
      }
      return null;
    }

    /// <summary>
    /// Namespace parts resolve through the project namespace for the key's module and the computed
    /// qualified name. Type parts are tested kind by kind, so a VBStructPart with qualified name
    /// "N.S" yields new VBStruct("N.S", project, key). Any other composite, or a type part of an
    /// unlisted kind, yields null.
    /// </summary>
    public MultiDeclaredElementBase CreateDeclaredElement(CachedCompositeBase composite)
    {
      var namespacePart = composite as VBNamespacePart;
      if (namespacePart != null)
      {
        var name = namespacePart.CalculateQualifiedName();
        return (Namespace)ProjectNamespace.GetNamespace(namespacePart.CacheKey.Module, name);
      }
      var part = composite as VBTypePart;
      if (part != null)
      {
        var cacheKey = part.CacheKey;
        // Assumes the cache key's module is a project; the cast throws otherwise.
        var project = (IProject)cacheKey.Module;
        var fullName = part.CalculateQualifiedName();
        if (part is VBClassPart) return new VBClass(fullName, project, cacheKey);
        if (part is VBStructPart) return new VBStruct(fullName, project, cacheKey);
        if (part is VBInterfacePart) return new VBInterface(fullName, project, cacheKey);
        if (part is VBEnumPart) return new VBEnum(fullName, project, cacheKey);
        if (part is VBDelegatePart) return new VBDelegate(fullName, project, cacheKey);
      }
      return null;
    }

    public System.Collections.IEnumerable GetNestedDeclarations(ICachedDeclaration declaration)
    {
      var vbElement = declaration as IVBElement;
      if (vbElement != null)
      {
        myCollector.Clear();
        vbElement.Accept(myCollector);
        return myCollector.NestedDeclarations;
      }
      return EmptyArray.DECLARATION;
    }

    public CachedDummyHolder CreateCachedDummyHolder(CacheKey holderKey) => null;
  }

  internal class VBTypeParameter : TypeParameterBase
  {
    public VBTypeParameter(IDeclaredElement owner, string name, int index) : base(owner, name, index) { }

    /// <summary>
    /// For each declaration of the owner, takes the type-parameter list of its kind. If a
    /// declaration matches more than one interface, the last matching check wins. It keeps the
    /// entry at Index only when that entry's name equals ShortName. Example: Index 1 and ShortName
    /// "U". An owner written "Of T, U" adds its second entry, while another declaration written "Of
    /// T, V" adds nothing.
    /// </summary>
    public override IDeclaration[] GetDeclarations()
    {
      var declarations = new System.Collections.ArrayList();
      foreach (var declaration in Owner.GetDeclarations())
      {
        ITypeParameterDeclaration[] typeParameterDeclarations = null;
        var structure = declaration as IStructureDeclaration;
        if (structure != null)
        {
          typeParameterDeclarations = structure.TypeParameterDeclarations;
        }
        var interf = declaration as IInterfaceDeclaration;
        if (interf != null)
        {
          typeParameterDeclarations = interf.TypeParameterDeclarations;
        }
        var cls = declaration as IClassDeclaration;
        if (cls != null)
        {
          typeParameterDeclarations = cls.TypeParameterDeclarations;
        }
        var del = declaration as IDelegateDeclaration;
        if (del != null)
        {
          typeParameterDeclarations = del.TypeParameterDeclarations;
        }
        var evt = declaration as IEventDeclaration;
        if (evt != null)
        {
          typeParameterDeclarations = evt.TypeParameterDeclarations;
        }
        var sub = declaration as ISubDeclaration;
        if (sub != null)
        {
          typeParameterDeclarations = sub.TypeParameterDeclarations;
        }
        var func = declaration as IFunctionDeclaration;
        if (func != null)
        {
          typeParameterDeclarations = func.TypeParameterDeclarations;
        }

        // The length check keeps Index inside the list, so a declaration with fewer type
        // parameters is skipped rather than throwing.
        if (typeParameterDeclarations != null && typeParameterDeclarations.Length > Index && typeParameterDeclarations[Index].DeclaredName == ShortName)
        {
          declarations.Add(typeParameterDeclarations[Index]);
        }
      }
      return (ITypeParameterDeclaration[])declarations.ToArray(typeof(ITypeParameterDeclaration));
    }

    /// <summary>
    /// Supertypes and constraint flags are not read from the cached declaration: always empty and
    /// None.
    /// </summary>
    protected override IDeclaredType[] CollectSuperTypes(CachedDeclarationBase cachedDeclaration) => EmptyArray.DECLARED_TYPE;
    protected override ConstraintFlags CollectConstraintFlags(CachedDeclarationBase cachedDeclaration) => ConstraintFlags.None;
  }

  [Serializable]
  internal class VBTypeParameterPart : VBCachedCompositeBase
  {
    /// <summary>
    /// The declared name becomes this part's name before Refresh reads the rest of the declaration.
    /// </summary>
    public VBTypeParameterPart(ITypeParameterDeclaration declaration) : base(declaration.DeclaredName)
    {
      Refresh(declaration);
    }

    public override bool CanBeReusedForDeclaration(IDeclaration declaration) => declaration is ITypeParameterDeclaration;

    public override void Refresh(IDeclaration declaration)
    {
      base.Refresh(declaration);
    }

    /// <summary>
    /// A type parameter has no child declarations, so nested walks stop at this part.
    /// </summary>
    public override System.Collections.IEnumerable GetChildDeclarations() => EmptyArray.DECLARATION;
    protected VBTypeParameterPart(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      base.GetObjectData(info, context);
    }
  }

  /// <summary>
  /// Identifiers are matched without regard to case. An identifier starts with a letter, '_' or
  /// '$', and later characters may also be digits. So "_a1" is one identifier, while in "1a" the
  /// '1' cannot start one.
  /// </summary>
  internal class VBWordIndexLanguageProvider : IWordIndexLanguageProvider
  {
    public bool CaseSensitiveIdentifiers => false;
    public bool IsIdentifierFirstLetter(char ch) => (char.IsLetter(ch) || (ch == '_' || ch == '$'));
    public bool IsIdentifierSecondLetter(char ch) => (char.IsLetterOrDigit(ch) || (ch == '_' || ch == '$'));
  }
}

namespace JetBrains.MelbeTra.Psi.Caches.Test
{
  [TestFixture]
  public class VBOffsetsTest : BaseTestWithSingleProject
  {
    protected override string RelativeTestDataPath => @"psi\caches\vb\offsets";

    /// <summary>
    /// Casts every sub-item to a project file, which throws for any other kind. Each dump goes to
    /// the item's name plus ".tmp" in the test data folder. The using block closes the writer even
    /// if DumpCache throws.
    /// </summary>
    protected override void DoTest(IProject project)
    {
      var manager = JetBrains.MelbeTra.Editor.DocumentManager.GetInstance(Solution);
      foreach (IProjectItem item in project.GetSubItems())
      {
        var projectFile = (IProjectFile)item;
        var document = manager.GetDocument(projectFile);
        var writer = new StreamWriter(GetTestDataFilePath(projectFile.Location.NameWithoutExtension + ".tmp"));
        using (writer)
        {
          new Dumper(Solution).DumpCache(document, writer);
        }
      }
    }

    /// <summary>
    /// The test name picks the source file: "testEnums1" loads "testEnums1.vb". The dump check then
    /// runs under the same name.
    /// </summary>
    protected override void DoOneTest(string testName)
    {
      string fileName = testName + ".vb";
      DoTestSolution(GetTestDataFilePath(fileName));
      Check(testName, "cache dump differs");
    }


    #region Test methods generated by MelbeTra

    /// <summary>
    /// Each test only calls DoNamedTest, so a new case needs another such method.
    /// </summary>
    [Test] 
    public void test01()
    {
      DoNamedTest();
    }

    [Test] 
    public void testNamespaces1()
    {
      DoNamedTest();
    }

    [Test] 
    public void testNamespaces2()
    {
      DoNamedTest();
    }

    [Test] 
    public void testClasses1()
    {
      DoNamedTest();
    }

    [Test] 
    public void testTypes1()
    {
      DoNamedTest();
    }

    [Test] 
    public void testTypes2()
    {
      DoNamedTest();
    }

    [Test] 
    public void testEnums1()
    {
      DoNamedTest();
    }

    [Test] 
    public void testMembers1()
    {
      DoNamedTest();
    }

    [Test] 
    public void testTypeParameters1()
    {
      DoNamedTest();
    }

    #endregion
  }

}
