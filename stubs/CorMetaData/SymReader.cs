// Stands in for the CLR's unmanaged symbol reader API (CorSymBinder_SxS coclass, CorSymBinder,
// ISymUnmanagedReader / Document / Method and the search policy flags), with the members that
// JetBrains.MelbeTra.Util/src/MetaData/Test.cs and UTest.cs call. It reads portable PDBs (beside the file, on the
// search path, at the path recorded in the image, or embedded in it) through
// System.Reflection.Metadata. Documents are handed out as IUnknown pointers, as the unmanaged
// reader does.
using System;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
  [Flags]
  public enum CorSymReaderSearchPolicy
  {
    AllowRegisteredSymbolStore = 0x1,
    AllowSymbolServerAccess = 0x2,
    AllowOriginalPathAccess = 0x4,
    SearchAppPath = 0x8,
  }

  public interface CorSymBinder
  {
    /// <summary>Returns an ISymUnmanagedReader; throws a COMException (E_PDB_NOT_FOUND) when no matching PDB is found.</summary>
    object GetReaderForFile2(object importer, string fileName, string searchPath, int searchPolicy);
  }

  public interface ISymUnmanagedReader
  {
    /// <summary>Fills pDocs with up to cDocs IUnknown pointers, each to be released by the caller.</summary>
    void GetDocuments(int cDocs, out int pcDocs, IntPtr[] pDocs);
    ISymUnmanagedMethod GetMethod(uint token);
  }

  public interface ISymUnmanagedDocument
  {
    void GetURL(int cchUrl, out int pcchUrl, char[] szUrl);
  }

  public interface ISymUnmanagedMethod
  {
  }

  public class CorSymBinder_SxSClass : CorSymBinder
  {
    private const int E_PDB_NOT_FOUND = unchecked((int) 0x806D0005);

    /// <summary>
    /// Only the AllowOriginalPathAccess bit of searchPolicy is read here, and importer is not used.
    /// Unlike the CLR's unmanaged binder, this stub never asks a registered symbol store or a
    /// symbol server, even when those flags are set.
    /// </summary>
    public object GetReaderForFile2(object importer, string fileName, string searchPath, int searchPolicy)
    {
      using (PEReader image = new PEReader(File.OpenRead(fileName)))
      {
        BlobContentId? id = null;
        string originalPath = null;
        foreach (DebugDirectoryEntry entry in image.ReadDebugDirectory())
        {
          if (entry.Type == DebugDirectoryEntryType.EmbeddedPortablePdb)
            return new SymReader(image.ReadEmbeddedPortablePdbDebugDirectoryData(entry));
          if (entry.Type == DebugDirectoryEntryType.CodeView)
          {
            CodeViewDebugDirectoryData codeView = image.ReadCodeViewDebugDirectoryData(entry);
            id = new BlobContentId(codeView.Guid, entry.Stamp);
            originalPath = codeView.Path;
          }
        }
        string pdbName = Path.GetFileNameWithoutExtension(fileName) + ".pdb";
        string candidates = Path.GetDirectoryName(Path.GetFullPath(fileName)) + ";" + searchPath;
        foreach (string directory in candidates.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
        {
          SymReader reader = TryOpen(Path.Combine(directory, pdbName), id);
          if (reader != null)
            return reader;
        }
        if ((searchPolicy & (int) CorSymReaderSearchPolicy.AllowOriginalPathAccess) != 0 && originalPath != null)
        {
          SymReader reader = TryOpen(originalPath, id);
          if (reader != null)
            return reader;
        }
        throw new COMException("No matching portable PDB for " + fileName, E_PDB_NOT_FOUND);
      }
    }

    /// <summary>A portable PDB at this path whose id matches the image's, else null.</summary>
    private static SymReader TryOpen(string path, BlobContentId? id)
    {
      if (!File.Exists(path))
        return null;
      MetadataReaderProvider provider;
      try
      {
        // Only portable PDBs parse here. A Windows-format PDB throws BadImageFormatException and
        // is skipped, whereas the CLR's unmanaged reader reads that format.
        provider = MetadataReaderProvider.FromPortablePdbStream(File.OpenRead(path), MetadataStreamOptions.PrefetchMetadata);
        if (id != null && new BlobContentId(provider.GetMetadataReader().DebugMetadataHeader.Id) != id.Value)
        {
          provider.Dispose();
          return null;
        }
      }
      catch (BadImageFormatException)
      {
        return null;
      }
      return new SymReader(provider);
    }
  }

  internal class SymReader : ISymUnmanagedReader
  {
    private const int E_FAIL = unchecked((int) 0x80004005);
    private readonly MetadataReaderProvider myProvider;
    private readonly MetadataReader myPdb;

    public SymReader(MetadataReaderProvider provider)
    {
      myProvider = provider;
      myPdb = provider.GetMetadataReader();
    }

    public void GetDocuments(int cDocs, out int pcDocs, IntPtr[] pDocs)
    {
      pcDocs = cDocs == 0 ? myPdb.Documents.Count : 0;
      foreach (DocumentHandle handle in myPdb.Documents)
      {
        if (pcDocs >= Math.Min(cDocs, pDocs.Length))
          break;
        pDocs[pcDocs++] = Marshal.GetIUnknownForObject(new SymDocument(myPdb.GetString(myPdb.GetDocument(handle).Name)));
      }
    }

    public ISymUnmanagedMethod GetMethod(uint token)
    {
      int row = (int) (token & 0x00FFFFFF);
      if ((token >> 24) != 0x06 || row == 0 || row > myPdb.MethodDebugInformation.Count
          || myPdb.GetMethodDebugInformation(MetadataTokens.MethodDebugInformationHandle(row)).SequencePointsBlob.IsNil)
        throw new COMException("No symbols for method " + token.ToString("X8"), E_FAIL);
      return new SymMethod(token);
    }
  }

  internal class SymDocument : ISymUnmanagedDocument
  {
    private readonly string myUrl;

    public SymDocument(string url)
    {
      myUrl = url;
    }

    public void GetURL(int cchUrl, out int pcchUrl, char[] szUrl)
    {
      pcchUrl = myUrl.Length + 1;
      int count = Math.Min(myUrl.Length, Math.Min(cchUrl, szUrl == null ? 0 : szUrl.Length) - 1);
      if (count < 0)
        return;
      myUrl.CopyTo(0, szUrl, 0, count);
      szUrl[count] = '\0';
    }
  }

  internal class SymMethod : ISymUnmanagedMethod
  {
    private readonly uint myToken;

    public SymMethod(uint token)
    {
      myToken = token;
    }

    public override string ToString()
    {
      return "method " + myToken.ToString("X8");
    }
  }
}
