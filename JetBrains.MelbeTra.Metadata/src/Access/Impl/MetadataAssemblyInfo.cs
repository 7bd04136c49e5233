using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Metadata.Access;

namespace JetBrains.MelbeTra.Metadata.Access.Impl
{
  internal class MetadataAssemblyInfo : IMetadataAssemblyInfo 
  {
    private IMetadataImport myMetadataImport;
    private IMetaDataAssemblyImport myImport;

    public MetadataAssemblyInfo(IMetaDataAssemblyImport import, IMetadataImport metadataImport)
    {
      Logger.Assert(import != null, "import != null");
      
      myImport = import;
      myMetadataImport = metadataImport;
    }
    
    public MetadataToken GetToken()
    {
      uint assemblyToken;
      myImport.GetAssemblyFromScope(out assemblyToken);  

      return new MetadataToken(assemblyToken);
    }

    public AssemblyName GetAssemblyName()
    {
      uint assemblyToken;
      
      try
      {
        // A module holds no assembly: the failure HRESULT is raised so the catch below answers it.
        Marshal.ThrowExceptionForHR((int) myImport.GetAssemblyFromScope(out assemblyToken));
      }
      catch (COMException)
      {
        // with MetadataManager we sometimes request an assmebly non-core assembly with nill cookie
        return new AssemblyName();
      }

      uint pdwAssemblyFlags;
      IntPtr ppbPublicKey, spzName;
      int pcbPublicKey, pchName, pulHashAlgId;
      AssemblyMetadata pMetaData;
      
      char[] nameBuffer = new char[256];
      pMetaData = default(AssemblyMetadata);
      
      myImport.GetAssemblyProps (assemblyToken, out ppbPublicKey, out pcbPublicKey, out pulHashAlgId,
                                 nameBuffer, nameBuffer.Length, out pchName,
                                 ref pMetaData, out pdwAssemblyFlags);

      byte[] publicKeyToken = GetPublicKeyTokenFromPublicKeyBytes(ppbPublicKey, pcbPublicKey);
      
      char[] chars = new char[pchName - 1];
      for (int i = 0; i < pchName - 1; i ++)
        chars[i] = nameBuffer[i];

      return CreateAssemblyNameFromRawData (new string(chars), pdwAssemblyFlags, pMetaData, publicKeyToken);
    }

    private uint[] GetAssebmlyRefs()
    {
      uint enumerator = 0;
      int dummy;
      
      myImport.EnumAssemblyRefs(ref enumerator, new uint[1], 0, out dummy);
            
      int assemblyRefCount;
      myMetadataImport.CountEnum(enumerator, out assemblyRefCount);
      
      uint[] referenced = new uint[assemblyRefCount];

      myImport.EnumAssemblyRefs (ref enumerator, referenced, assemblyRefCount, out assemblyRefCount);
      
      myImport.CloseEnum (enumerator);
      
      return referenced;
    }
    
    public AssemblyReference[] GetReferencedAssembliesNames()
    {
      uint[] referenced = GetAssebmlyRefs();
      AssemblyReference[] references = new AssemblyReference[referenced.Length];
      
      for (int index = 0; index < referenced.Length; index ++)
      {
        uint assemblyRefToken = referenced[index];
      
        IntPtr ppbPublicKeyOrToken;
        int pcbPublicKeyOrToken;
        
        StringBuilder szName = new StringBuilder(1024);
        int pchName;

        AssemblyMetadata pMetaData = default(AssemblyMetadata);
        IntPtr ppbHashValue;
        int pcbHashValue;
        uint pdwAssemblyRefFlags;

        myImport.GetAssemblyRefProps (assemblyRefToken, 
          out ppbPublicKeyOrToken, out pcbPublicKeyOrToken,
          szName, szName.Capacity, out pchName,
          ref pMetaData, out ppbHashValue, out pcbHashValue, out pdwAssemblyRefFlags);
          
        byte[] tokenKey = null;
        
        if (ppbPublicKeyOrToken != IntPtr.Zero && pcbPublicKeyOrToken != 0)
        {
          if ((pdwAssemblyRefFlags & 1u) == 1u)
            tokenKey = GetPublicKeyTokenFromPublicKeyBytes(ppbPublicKeyOrToken, pcbPublicKeyOrToken);
          else
          {
            tokenKey = new byte[pcbPublicKeyOrToken];
            Marshal.Copy(ppbPublicKeyOrToken, tokenKey, 0, pcbPublicKeyOrToken);
          }
        }
        
        AssemblyName name = CreateAssemblyNameFromRawData (szName.ToString(), pdwAssemblyRefFlags, pMetaData, tokenKey);
        
        references[index] = new AssemblyReference(new MetadataToken(assemblyRefToken), name);
      }
      
      return references;
    }


    internal static AssemblyName CreateAssemblyNameFromRawData(string name, uint pdwAssemblyRefFlags, AssemblyMetadata pMeta, byte[] publicKeyToken)
    {
      AssemblyName assemblyName = new AssemblyName();

      assemblyName.SetPublicKeyToken (publicKeyToken);
      assemblyName.Name = name;
      assemblyName.Flags = (AssemblyNameFlags) pdwAssemblyRefFlags;
      assemblyName.Version = new Version(pMeta.usMajorVersion, pMeta.usMinorVersion, pMeta.usBuildNumber, pMeta.usRevisionNumber);

      string charset = null;

      if (pMeta.szLocale != IntPtr.Zero)
      {
        try
        {
          charset = Marshal.PtrToStringAuto(pMeta.szLocale, (int) pMeta.cbLocale);
        }
        catch
        {
        }
      }

      assemblyName.CultureInfo = charset != null ? new CultureInfo(charset) : CultureInfo.InvariantCulture;

      return assemblyName;
    }

    private static readonly HashAlgorithm ourHashAlgorithm = new SHA1CryptoServiceProvider();

    internal static byte[] GetPublicKeyTokenFromPublicKeyBytes(IntPtr ppbPublicKey, int pcbPublicKey)
    {
      if (pcbPublicKey == 0)
        return null;
      
      byte[] publicKeyBytes = new byte[pcbPublicKey];
      Marshal.Copy(ppbPublicKey, publicKeyBytes, 0, publicKeyBytes.Length);
      
      byte[] hash;
      lock (ourHashAlgorithm)
        hash = ourHashAlgorithm.ComputeHash (publicKeyBytes);
      byte[] res = new byte[8];

      Logger.Assert (hash.Length >= res.Length);

      for (int i = 0; i < 8; i ++)
        res[i] = hash[hash.Length - i - 1];

      return res;
    }
  }
}
