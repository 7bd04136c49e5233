using System;
using CorMetaData;

namespace JetBrains.MelbeTra.Util.MetaData
{
  /// <summary>
  /// The metadata dispenser coclass and its coclass interface. The dispenser is the managed one of
  /// stubs/CorMetaData; the scopes it opens answer IMetaDataImport and this assembly's
  /// IMetaDataAssemblyImport.
  /// </summary>
  public interface MetaDataDispenserEx : IMetaDataDispenserEx
  {
  }

  public class CorMetaDataDispenserExClass : MetaDataDispenser, MetaDataDispenserEx
  {
    protected override MetaDataScope NewScope()
    {
      return new AssemblyScope();
    }

    /// <summary>
    /// Hands the assembly identity over in this assembly's AssemblyMetadata; its locale buffer is
    /// not exposed, so no locale is returned.
    /// </summary>
    private class AssemblyScope : MetaDataScope, IMetaDataAssemblyImport
    {
      public uint GetAssemblyProps(uint mda, out IntPtr ppbPublicKey, out int pcbPublicKey, out int pulHashAlgId, char[] szName, int cchName,
        out int pchName, ref AssemblyMetadata pMetaData, out uint pdwAssemblyFlags)
      {
        uint cbLocale = 0;
        return GetAssemblyProps(mda, out ppbPublicKey, out pcbPublicKey, out pulHashAlgId, szName, cchName, out pchName,
          out pMetaData.usMajorVersion, out pMetaData.usMinorVersion, out pMetaData.usBuildNumber, out pMetaData.usRevisionNumber,
          IntPtr.Zero, ref cbLocale, out pdwAssemblyFlags);
      }

      public uint GetAssemblyRefProps(uint mdar, out IntPtr ppbPublicKeyOrToken, out int pcbPublicKeyOrToken, char[] szName, int cchName,
        out int pchName, ref AssemblyMetadata pMetaData, out IntPtr ppbHashValue, out int pcbHashValue, out uint pdwAssemblyRefFlags)
      {
        uint cbLocale = 0;
        return GetAssemblyRefProps(mdar, out ppbPublicKeyOrToken, out pcbPublicKeyOrToken, szName, cchName, out pchName,
          out pMetaData.usMajorVersion, out pMetaData.usMinorVersion, out pMetaData.usBuildNumber, out pMetaData.usRevisionNumber,
          IntPtr.Zero, ref cbLocale, out ppbHashValue, out pcbHashValue, out pdwAssemblyRefFlags);
      }
    }
  }
}
