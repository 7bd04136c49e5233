using System;
using System.Reflection;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
  public static class MetadataUtil
  {
    /// <summary>
    /// Whether an assembly of name2 serves a reference to name1: the same simple name (case
    /// ignored) and, where both give one, the same public key token. Versions are left to
    /// Distance, which picks the nearest among the candidates.
    /// </summary>
    public static bool MatchAssemblyNames(AssemblyName name1, AssemblyName name2)
    {
      if (name1 == null || name2 == null || string.Compare(name1.Name, name2.Name, StringComparison.OrdinalIgnoreCase) != 0)
        return false;
      byte[] token1 = name1.GetPublicKeyToken();
      byte[] token2 = name2.GetPublicKeyToken();
      if (token1 == null || token2 == null || token1.Length == 0 || token2.Length == 0)
        return true;
      return Convert.ToBase64String(token1) == Convert.ToBase64String(token2);
    }

    /// <summary>long.MaxValue for different names, else how far the versions are apart (0: equal).</summary>
    public static long Distance(AssemblyName name1, AssemblyName name2)
    {
      return MetaDataImporter.Distance(name1, name2);
    }
  }
}
