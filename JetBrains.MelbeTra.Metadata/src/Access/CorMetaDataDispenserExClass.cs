using System;
using System.Text;
using CorMetaData;

namespace JetBrains.MelbeTra.Metadata.Access
{
  /// <summary>
  /// The metadata dispenser coclass. The dispenser is the managed one of stubs/CorMetaData; the
  /// scopes it opens answer IMetadataImport, IMetadataImport2 and this assembly's
  /// IMetaDataAssemblyImport.
  /// </summary>
  public class CorMetaDataDispenserExClass : MetaDataDispenser, IMetaDataDispenserEx
  {
    protected override MetaDataScope NewScope()
    {
      return new AssemblyScope();
    }

    /// <summary>
    /// Hands the assembly identity over in this assembly's AssemblyMetadata, the locale into the
    /// caller's buffer when it gives one.
    /// </summary>
    private class AssemblyScope : MetaDataScope, IMetaDataAssemblyImport
    {
      public uint GetAssemblyProps(uint mda, out IntPtr ppbPublicKey, out int pcbPublicKey, out int pulHashAlgId, char[] szName, int cchName,
        out int pchName, ref AssemblyMetadata pMetaData, out uint pdwAssemblyFlags)
      {
        return GetAssemblyProps(mda, out ppbPublicKey, out pcbPublicKey, out pulHashAlgId, szName, cchName, out pchName,
          out pMetaData.usMajorVersion, out pMetaData.usMinorVersion, out pMetaData.usBuildNumber, out pMetaData.usRevisionNumber,
          pMetaData.szLocale, ref pMetaData.cbLocale, out pdwAssemblyFlags);
      }

      public uint GetAssemblyRefProps(uint mdar, out IntPtr ppbPublicKeyOrToken, out int pcbPublicKeyOrToken, StringBuilder szName, int cchName,
        out int pchName, ref AssemblyMetadata pMetaData, out IntPtr ppbHashValue, out int pcbHashValue, out uint pdwAssemblyRefFlags)
      {
        return GetAssemblyRefProps(mdar, out ppbPublicKeyOrToken, out pcbPublicKeyOrToken, szName, cchName, out pchName,
          out pMetaData.usMajorVersion, out pMetaData.usMinorVersion, out pMetaData.usBuildNumber, out pMetaData.usRevisionNumber,
          pMetaData.szLocale, ref pMetaData.cbLocale, out ppbHashValue, out pcbHashValue, out pdwAssemblyRefFlags);
      }
    }
  }
}
