/*
 * Hashes and compares metadata import interfaces by the module version GUID from GetScopeProps, so
 * two imports of one module count as the same key. The empty buffer asks for no name.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MetaDataImportHelper : IHashCodeProvider, IComparer
  {
    public int GetHashCode(object obj)
    {
      return GetGUID(obj).GetHashCode();
    }

    private static System.Guid GetGUID(object obj)
    {
      IMetaDataImport import = (IMetaDataImport) obj;      
      int len;
      System.Guid guid;
      guid = new System.Guid();
      import.GetScopeProps(EMPTY, EMPTY.Length, out len, ref guid);
      return guid;
    }

    public int Compare(object x, object y)
    {
      System.Guid xGUID = GetGUID(x);
      System.Guid yGUID = GetGUID(y);
      return xGUID.CompareTo(yGUID);      
    }

    private static char[] EMPTY = new char[0];
  }
}
