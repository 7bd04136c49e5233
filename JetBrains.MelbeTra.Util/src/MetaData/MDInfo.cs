/*
 * Identifies a metadata entity by its assembly and token, and carries the importer along. Equality
 * and hashing use only the assembly reference and the token. The struct also holds the shared name
 * buffer that metadata calls fill.
 */
using System;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public struct MDInfo
  {
    public MDInfo(MDAssembly assembly, MetaDataImporter dataImporter, uint mdToken)
    {
      this.MetaDataImporter = dataImporter;
      Assembly = assembly;
      myMDToken = mdToken;
    }

    public MDInfo(MDInfo mdInfo, uint mdToken)
    {
      this.MetaDataImporter = mdInfo.MetaDataImporter;
      Assembly = mdInfo.Assembly;
      myMDToken = mdToken;
    }

    public IMetaDataImport Import
    {
      get
      {
        // Null for Empty and for any value with no assembly.
        if (Assembly != null) return Assembly.Import;
        return null;
      }
    }
      
    public static bool operator == (MDInfo left, MDInfo right)
    {
      return left.Assembly == right.Assembly && left.myMDToken == right.myMDToken;
    }
      
    public static bool operator != (MDInfo left, MDInfo right)
    {
      return !(left == right);
    }

    private int GetAssemblyHashCode()
    {
      if (Assembly != null) return Assembly.GetHashCode();
      return 0;
    }

    public override int GetHashCode()
    {      
      // With an assembly hash of 10 and token 100, the hash is 390. The sum is truncated to int.
      return (int)(GetAssemblyHashCode() * 29+  myMDToken);      
    }
      
    public override bool Equals(object obj)
    {
      if (!(obj is MDInfo))
        return false;
      MDInfo other = (MDInfo) obj;
      return other == this;
    }

    internal static string GetName(int szLen)
    {
      // szLen counts a trailing terminator, so a length of 5 yields the first four characters.
      if (szLen == 0) return String.Empty;
      return new string(NAME_BUFFER, 0, szLen - 1);
    }
    
    internal MDAssembly Assembly;
    public MetaDataImporter MetaDataImporter;
      
    internal uint      myMDToken;
      
    internal static readonly char[] NAME_BUFFER = new char[MAX_IDENT_SIZE];
    internal static readonly uint[] EMPTY_TOKEN_ARRAY = new uint[0];
    public static MDInfo Empty = new MDInfo();
      
    private const int MAX_IDENT_SIZE = 1024;
  }
}
