/*
 * Wraps one opened metadata scope as an assembly. The constructor reads the assembly's own name
 * and the names of its references, and checks its type definition tokens to pick an array or a
 * hash token map. Types are built lazily, one per token, through GetTypeInfoByMetaDataToken, which
 * also records nesting; LoadTypes runs once to build them all, resolve base types and hand out
 * nested-type lists. Assembly references are matched to loaded assemblies by index through the
 * MetaDataImporter and cached by token. Metadata calls write names into the shared NAME_BUFFER, so
 * each name is read out right after the call that wrote it.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using JetBrains.DataStructures;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDAssembly
  {
    public AssemblyName AssemblyName
    {
      get
      {
        return myAssemblyName;
      }
    }

    /// <summary>
    /// Returns the cached array itself, so all callers share it.
    /// </summary>
    public MDTypeInfo[] GetTypes()
    {
      LoadTypes();
      return myTypes;
    }

    /// <summary>
    /// Null when the constructor failed.
    /// </summary>
    public AssemblyName[] GetReferencedAssemblyNames()
    {
      return myReferencedAssemblyNames;
    }
    internal MDAssembly(IMetaDataImport import, string location,
      MetaDataImporter dataImporter)
    {
      myMDImport = import;
      myDataImporter = dataImporter;
      Location = new FileSystemPath(location);

      IMetaDataAssemblyImport assemblyImport = (IMetaDataAssemblyImport)import;
      uint mdAssemblyToken,
        assemblyRefToken;
      IntPtr ppbPublicKey;
      int pcbPublicKey,
        hash;
      int pchName;
      AssemblyMetadata assemblyMetadata = new AssemblyMetadata();
      // Any failure below is only logged. The assembly then keeps an empty AssemblyName and null
      // reference names, which ResolveAssemblyReferences treats as nothing to do. It may also be
      // left with no type map, which LoadTypes turns into an empty type list.
      try
      {
        assemblyImport.GetAssemblyFromScope(out mdAssemblyToken);
        assemblyImport.GetAssemblyProps(mdAssemblyToken, out ppbPublicKey,
          out pcbPublicKey, out hash,
          MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length,
          out pchName, ref assemblyMetadata,
          out assemblyRefToken);
        // The assembly's own blob is a full public key, hashed here into its token.
        byte[] publicKeyToken = GetPublicKeyTokenFromPublicKeyBytes(ppbPublicKey, pcbPublicKey);
        // Reads NAME_BUFFER at once, before the reference calls below overwrite it. The last out
        // value of GetAssemblyProps becomes the name's flags.
        myAssemblyName = CreateAssemblyNameFromRawData(pchName, assemblyRefToken, assemblyMetadata, publicKeyToken);
        uint[] referencedTokens = GetAssemblyRefTokens();
        myReferencedAssemblyNames = new AssemblyName[referencedTokens.Length];
        for (int i = 0; i < referencedTokens.Length; i++)
        {
          uint referenceToken = referencedTokens[i];
          IntPtr ppbPublicKeyOrToken;
          int pcbPublicKeyOrToken;
          IntPtr ppbHashValue;
          uint pdwAssemblyRefFlags;
          assemblyImport.GetAssemblyRefProps(referenceToken,
            out ppbPublicKeyOrToken, out pcbPublicKeyOrToken,
            MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length,
            out pchName, ref assemblyMetadata,
            out ppbHashValue, out hash,
            out pdwAssemblyRefFlags);
          // With the PublicKey flag set, the blob is a full key and is hashed into a token.
          // Otherwise the blob already is the token and is copied as is. An empty blob leaves the
          // reference without a token.
          if (ppbPublicKeyOrToken != IntPtr.Zero && pcbPublicKeyOrToken != 0)
          {
            if ((pdwAssemblyRefFlags & (uint)AssemblyNameFlags.PublicKey) ==
                (uint)AssemblyNameFlags.PublicKey)
              publicKeyToken = GetPublicKeyTokenFromPublicKeyBytes(ppbPublicKeyOrToken, pcbPublicKeyOrToken);
            else
            {
              publicKeyToken = new byte[pcbPublicKeyOrToken];
              Marshal.Copy(ppbPublicKeyOrToken, publicKeyToken, 0, publicKeyToken.Length);
            }
          }
          else
          {
            publicKeyToken = null;
          }
          AssemblyNameFlags nameFlags = (AssemblyNameFlags) 0;
          // Only the PublicKey flag is carried over, and it is set whenever a token was found,
          // even one copied straight from the blob.
          if (publicKeyToken != null) nameFlags |= AssemblyNameFlags.PublicKey;
          AssemblyName referenceAssemblyName = CreateAssemblyNameFromRawData(pchName, (uint)nameFlags, assemblyMetadata, publicKeyToken);
          myReferencedAssemblyNames[i] = referenceAssemblyName;
        }
        // get types
        uint countHcorenum = 0;
        uint[] tokens = MDInfo.EMPTY_TOKEN_ARRAY;
        int real;
        // Enumerating into an empty array just opens the enumeration so CountEnum can report the
        // total. The enumeration is then closed, and a second pass fills an array of that size.
        myMDImport.EnumTypeDefs(ref countHcorenum, tokens, tokens.Length, out real);
        myMDImport.CountEnum(countHcorenum, out real);
        myMDImport.CloseEnum(countHcorenum);
        tokens = new uint[real];
        countHcorenum = 0;
        myMDImport.EnumTypeDefs(ref countHcorenum, tokens, tokens.Length, out real);
        // Consecutive tokens such as 5, 6, 7 allow the array map indexed by offset; a single gap,
        // as in 5, 7, falls back to the hash map. Zero or one token counts as consecutive.
        bool arrayLayout = true;
        for (int i = 1; i < tokens.Length; i++)
        {
          if (tokens[i] == tokens[i - 1] + 1) continue;
          arrayLayout = false;
          break;
        }

        // LoadTypes sizes its token array from this count.
        myTypeCount = real;
        if (arrayLayout)
          myMetaDataTokenToTypeMap = new MDArrayBasedTypeInfoMap(tokens);
        else
          myMetaDataTokenToTypeMap = new MDHashBasedTypeInfoMap(tokens);
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
        myAssemblyName = new AssemblyName();
        myReferencedAssemblyNames = null;
      }
    }

    internal IMetaDataImport Import
    {
      get
      {
        return myMDImport;
      }
    }

    /// <summary>
    /// A type of this assembly by its full name, with the assembly's types loaded and their base
    /// types resolved first; null when there is none.
    /// </summary>
    public MDTypeInfo GetTypeInfoByFullName(string fullName)
    {
      LoadTypes();
      return GetTypeInfoByFullNameUnsafe(fullName);
    }

    /// <summary>
    /// Types are not loaded first here; a type found by name is built on demand. A lookup that
    /// throws a COMException is logged and treated as not found, and the two token values checked
    /// below also mean not found.
    /// </summary>
    internal MDTypeInfo GetTypeInfoByFullNameUnsafe(string fullName)
    {
      uint tkEnclosingClass = 0;      
      uint tkResolveTypeRef = 0;

      try
      {
        myMDImport.FindTypeDefByName(
          fullName,   // Full name of the type.
          tkEnclosingClass,      // TypeDef token only for nested types.
          out tkResolveTypeRef);  // Put TypeDef token here.
      }
      catch (COMException e)
      {
        Logger.LogExceptionSilently(e);
      }
      if (tkResolveTypeRef == 0 || tkResolveTypeRef == 0x02000000)
        return null;
      return GetTypeInfoByMetaDataToken(tkResolveTypeRef);
    }
      
    internal MDAssembly GetResolvedAssemblyByAssemblyRef(uint assemblyRefToken)
    {
      return (MDAssembly) myAssemblyRefToResolvedAssemblyMap[(int) assemblyRefToken];
    }

    /// <summary>
    /// Pairs the i-th assembly-ref token with the i-th name read in the constructor, so both
    /// enumerations must come out in the same order; the assert checks only that the counts agree.
    /// Refs with no match are left unset, and a later call can fill them.
    /// </summary>
    internal void ResolveAssemblyReferences(bool loadReferencedAssemblies)
    {
      if(myReferencedAssemblyNames == null) return;
      uint[] assemblyRefTokens = GetAssemblyRefTokens();
      Logger.Assert(
        assemblyRefTokens.Length == myReferencedAssemblyNames.Length,
        "Inconsistent information about assembly references for assembly:" + Location);
      for(int i = 0; i < assemblyRefTokens.Length; i++)
      {
        MDAssembly assembly = 
          myDataImporter.ResolveAssemblyByName(myReferencedAssemblyNames[i],loadReferencedAssemblies);
        if (assembly != null)
          SetResolvedAssemblyRef(assemblyRefTokens[i], assembly);
      }
    }

    /// <summary>
    /// Creates the type info on the first request and stores it before asking for its declaring
    /// type, so a lookup that comes back to this token finds the stored one. Each newly created
    /// type that has a declaring type is appended to that type's nested list, which LoadTypes later
    /// passes on.
    /// </summary>
    internal MDTypeInfo GetTypeInfoByMetaDataToken(uint mdToken)
    {
      MDTypeInfo declaringType = myMetaDataTokenToTypeMap[mdToken];
      if (declaringType == null)
      {
        MDInfo nestedTypeInfo = new MDInfo(this, myDataImporter, mdToken);
        declaringType = new MDTypeInfo(ref nestedTypeInfo);
        myMetaDataTokenToTypeMap[mdToken] = declaringType;
        MDTypeInfo declaringTypeInfo = declaringType.DeclaringType;
        if (declaringTypeInfo != null)
        {
          // add to nested types collection
          ArrayList nestedTypeInfoArray = (ArrayList) myTypeToNestedTypesMap[declaringTypeInfo];
          if (nestedTypeInfoArray == null)
          {
            nestedTypeInfoArray = new ArrayList();
            myTypeToNestedTypesMap[declaringTypeInfo] = nestedTypeInfoArray;
          }
          nestedTypeInfoArray.Add(declaringType);
        }
      }
      return declaringType;
    }
      
    /// <summary>
    /// Runs once, because myTypes doubles as the done flag. The assert rejects a second entry while
    /// loading is in progress.
    /// </summary>
    internal void LoadTypes()
    {
      if (myTypes != null) return;
      Logger.Assert(!myIsTypeLoadingInProgress);
      myIsTypeLoadingInProgress = true;
      if (myMetaDataTokenToTypeMap != null)
      {
        uint countHcorenum = 0;
        uint[] tokens = new uint[myTypeCount];

        int real;
        // Reuses the count from the constructor instead of counting again.
        myMDImport.EnumTypeDefs(ref countHcorenum, tokens, tokens.Length, out real);
        myMDImport.CloseEnum(countHcorenum);
        
        int i;
        // The first pass builds every type, which also fills the nesting map. The second pass
        // collects the types in token order.
        for (i = 0; i < real; i++)        
          GetTypeInfoByMetaDataToken(tokens[i]);
          
        ArrayList typeInfos = new ArrayList();
        for(i = 0; i < real; i++)
        {
          MDTypeInfo typeInfo= myMetaDataTokenToTypeMap[tokens[i]];
          if (typeInfo != null) typeInfos.Add(typeInfo);
        }
        // Set before base types are resolved, so a LoadTypes call reached from there returns at
        // once instead of tripping the assert.
        myTypes = (MDTypeInfo[]) typeInfos.ToArray(typeof(MDTypeInfo));
        foreach(MDTypeInfo type in myTypes)
          type.ResolveBaseTypes();
          
        // Resolve nested types
        foreach(DictionaryEntry entry in myTypeToNestedTypesMap)
        {
          // The loop covers every nested type built so far, including those created before
          // LoadTypes by name lookups.
          MDTypeInfo declaringTypeInfo = (MDTypeInfo) entry.Key;
          ArrayList nestedTypeInfoArray = (ArrayList) entry.Value;
          declaringTypeInfo.SetNestedTypes((MDTypeInfo[]) nestedTypeInfoArray.ToArray(typeof(MDTypeInfo)));
        }
      }
      else
      {
        System.Console.WriteLine("NO types for :" + Location);
        myTypes = MDTypeInfo.EMPTY_TYPES;
      }
      myIsTypeLoadingInProgress = false;
    }

    /// <summary>
    /// SetPublicKeyToken accepts null, which leaves the name without a token. The version is built
    /// from the four metadata parts.
    /// </summary>
    private static AssemblyName CreateAssemblyNameFromRawData(
      int pchName, uint pdwAssemblyRefFlags, AssemblyMetadata pMeta, byte[] publicKeyToken)
    {
      AssemblyName result = new AssemblyName();      
      result.SetPublicKeyToken(publicKeyToken);
      result.Name = MDInfo.GetName(pchName);
      result.Flags = (AssemblyNameFlags) pdwAssemblyRefFlags;
      result.Version = new Version(pMeta.usMajorVersion, pMeta.usMinorVersion,
                                   pMeta.usBuildNumber, pMeta.usRevisionNumber);          
      return result;
    }

    private void SetResolvedAssemblyRef(uint assemblyRefToken, MDAssembly assembly)
    {
      myAssemblyRefToResolvedAssemblyMap[(int) assemblyRefToken] = assembly;
    }

    /// <summary>
    /// Uses the same count-then-fill pattern as for type definitions, and the second enumeration is
    /// closed before returning.
    /// </summary>
    private uint[] GetAssemblyRefTokens()
    {
      IMetaDataAssemblyImport import = (IMetaDataAssemblyImport)myMDImport;
      uint assemblyRefEnum = 0;
      int real;
      uint[] assemblyRefTokens = MDInfo.EMPTY_TOKEN_ARRAY;
      import.EnumAssemblyRefs(ref assemblyRefEnum, assemblyRefTokens, assemblyRefTokens.Length, out real);
      myMDImport.CountEnum(assemblyRefEnum, out real);
      assemblyRefTokens = new uint[real];
      assemblyRefEnum = 0;        
      import.EnumAssemblyRefs(ref assemblyRefEnum, assemblyRefTokens, assemblyRefTokens.Length, out real);
      import.CloseEnum(assemblyRefEnum);
      return assemblyRefTokens;            
    }

    /// <summary>
    /// The token is the last eight bytes of the SHA-1 hash of the key, reversed. For a 20-byte
    /// hash, result bytes 0 to 7 are hash bytes 19 down to 12. A zero length gives null, meaning no
    /// token.
    /// </summary>
    private static byte[] GetPublicKeyTokenFromPublicKeyBytes(IntPtr ppbPublicKey, int pcbPublicKey)
    {
      if (pcbPublicKey == 0) return null;

      byte[] publicKey = new byte[pcbPublicKey];
      Marshal.Copy(ppbPublicKey, publicKey, 0, publicKey.Length);
      byte[] hashValue;
      lock (ourHashAlgorithm)
        hashValue = ourHashAlgorithm.ComputeHash(publicKey);
      byte[] result = new byte[PUBLIC_KEY_TOKEN_LENGTH];
      Logger.Assert(hashValue.Length >= result.Length);
      for (int i = 0; i < result.Length; i++)
        result[i] = hashValue[hashValue.Length - i - 1];
      return result;
    }

    private const int PUBLIC_KEY_TOKEN_LENGTH = 8;
    /// <summary>
    /// One shared hash instance; ComputeHash on it is not safe across threads, so it runs under a lock.
    /// </summary>
    private static SHA1 ourHashAlgorithm = new SHA1CryptoServiceProvider();
    private IMetaDataImport myMDImport;
    private MetaDataImporter myDataImporter;
    private MDTypeInfo[] myTypes = null;
    private ITypeInfoMap myMetaDataTokenToTypeMap = null;
    private AssemblyName myAssemblyName = new AssemblyName();
    /// <summary>
    /// Keyed by the assembly-ref token cast to int. It holds only refs that matched a loaded
    /// assembly.
    /// </summary>
    private IntHashTable myAssemblyRefToResolvedAssemblyMap = new IntHashTable();
    private int myTypeCount;
    /// <summary>
    /// Maps each declaring type to an ArrayList of its nested types; GetTypeInfoByMetaDataToken
    /// fills it.
    /// </summary>
    private Hashtable myTypeToNestedTypesMap = new Hashtable();
    private bool myIsTypeLoadingInProgress = false;
    private AssemblyName[] myReferencedAssemblyNames;
    public FileSystemPath Location;
  }
}
