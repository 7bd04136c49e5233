/*
 * Walks an array of import clauses and checks that each one is either a namespace import or an
 * alias import, with any other kind of clause tripping an assertion. The persisted form carries no
 * data: the serialization constructor reads nothing and GetObjectData writes nothing.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal class ImportsList: IPersistable
  {
    /// <summary>
    /// The array must not be null, since GetEnumerator is called on it directly; an empty array
    /// skips the loop.
    /// </summary>
    public ImportsList(IImportClause[] directives)
    {
      ArrayList namespaceLists = null;
      ArrayList aliasLists = null;
      IEnumerator enumerator = directives.GetEnumerator();
      while (enumerator.MoveNext())
      {
        IImportClause directive = (IImportClause) enumerator.Current;
        IImportNamespaceClause namespaceDirective = directive as IImportNamespaceClause;
        if (namespaceDirective != null)
        {
          if (namespaceLists == null)
            namespaceLists = new ArrayList();
        }
        else
        {
          // A clause that is neither a namespace import nor an alias import falls through to
          // Logger.Assert(false).
          IImportAliasClause aliasDirective = directive as IImportAliasClause;
          if (aliasDirective != null)
          {
            if (aliasLists == null)
              aliasLists = new ArrayList();
          }
          else
            Logger.Assert(false);
        }
      }
    }
    
    #region Serialization

    /// <summary>
    /// Restores nothing, matching GetObjectData, which adds no values to the SerializationInfo.
    /// </summary>
    protected ImportsList(SerializationInfo info, StreamingContext context)
    {
    }

    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion

    #endregion
  }
}
