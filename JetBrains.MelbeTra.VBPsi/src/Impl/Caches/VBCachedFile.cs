/*
 * Cache entry for a Visual Basic file. Refresh records the file's import clauses in an
 * ImportsList, and FirstChild holds the head of the cached top-level contents. Child declarations
 * are read live from the file found through the cache key, while resolve walks the cached
 * contents. Serialization stores the imports list under MY_FIELDa and the contents sequence under
 * MY_FIELDb, and restores them with the same keys.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal sealed class VBCachedFile : CachedFile
  {
    #region Fields

    /// <summary>
    /// Head of the cached top-level sequence, set through FirstChild.
    /// </summary>
    private CachedCompositeBase myContents;
    private ImportsList myList;
    #endregion

    public VBCachedFile(IVBFile file, CacheKey key)
    {
      Refresh(file, key);
    }

    public override bool CanBeReusedForFile(IFile file)
    {
      return file is IVBFile;
    }

    public override void Refresh(IFile file, CacheKey key)
    {
      base.Refresh(file, key);
      // The base refresh runs first; the file must also implement _IVBFile, or the cast throws.
      myList = new ImportsList(((_IVBFile) ((IVBFile) file)).Imports);
    }

    public ImportsList ImportsList
    {
      get { return myList;}
    }

    public override LanguageType Language
    {
      get { return LanguageType.VBASIC; }
    }

    public override CachedDeclarationBase FirstChild
    {
      get { return myContents; }
      // A value that is not a CachedCompositeBase is stored as null.
      set { myContents = value as CachedCompositeBase; }
    }

    public override IEnumerable GetChildDeclarations()
    {
      // The file is looked up again by cache key; if none is found, or it is not a VB file, an
      // empty array is returned.
      IVBFile file = CachedElementUtil.GetFileByKey(CacheKey) as IVBFile;
      if (file == null)
        return new IDeclaration[0];
      return ((_IVBFile) file).NamespacesAndTypes;
    }

    /// <summary>
    /// Resolve walks the cached contents rather than the live file.
    /// </summary>
    public override void ProcessDescendantsForResolve(IResolveElementProcessor processor)
    {
      ResolveElementUtil.ProcessDescendantForResolve(processor, myContents);
    }

    /// <summary>
    /// Adds nothing to the symbol table for any element or level.
    /// </summary>
    public override void AddDeclarationsAfterElement(IWritableSymbolTable table, IResolveElement element, int level)
    {
    }

    #region Serialization

    protected VBCachedFile(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myList = (ImportsList) info.GetValue(ReflectionFieldNames.MY_FIELDa, typeof (ImportsList));
      // The contents are restored as a sequence under MY_FIELDb, the key GetObjectData writes them
      // under.
      myContents = (CachedCompositeBase)CachedElementUtil.RestoreSequence(info, ReflectionFieldNames.MY_FIELDb, this);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(ReflectionFieldNames.MY_FIELDa, myList);
      CachedElementUtil.StoreSequence(info, myContents, ReflectionFieldNames.MY_FIELDb);
    }
    #endregion
  }
}
