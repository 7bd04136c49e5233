/*
 * Runs the unmanaged metadata and symbol-reader APIs through COM interop and prints what they
 * return to ConsoleHelper.Error. It creates a metadata dispenser, prints the runtime system
 * directory, defines a new emit scope, then opens an executable for import and lists its type
 * definitions in batches. The import interface from that scope is then handed to the symbol
 * binder, so OpenScope must come before GetReaderForFile2. The reader lists the file's source
 * documents, whose URLs are printed, and then fetches one method.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using JetBrains.MelbeTra.Util.MetaData;
using System.Management;


namespace JetBrains.MelbeTra.Util.MetaData
{
  public class Test
  {
    /// <summary>
    /// Puts the main thread in a single-threaded apartment for the COM objects created below.
    /// </summary>
    [STAThread]
    public static void Main()
    {
      ConsoleHelper.Error.WriteLine("Foo");
      IMetaDataDispenserEx dispenserEx = new CorMetaDataDispenserExClass();
      ConsoleHelper.Error.WriteLine("Bar");
      char[] dir = new char[2048];
      int dirLen = 0;
      // The call fills the buffer and reports the length used, and only that many characters are
      // turned into the printed string.
      dispenserEx.GetCORSystemDirectory(dir, dir.Length, out dirLen);
      ConsoleHelper.Error.WriteLine(dirLen + " [" + new string(dir, 0, dirLen) + "]");

      object emitter = null;
      object import = null;

      Guid clsid = Constants.CLSID_CorMetadataRuntime;
      byte[] bClsid = clsid.ToByteArray();
      Guid iidEmitter = Constants.IID_IMetaDataEmit;
      dispenserEx.DefineScope(ref clsid, 0, ref iidEmitter, out emitter);
      ConsoleHelper.Error.WriteLine("Meep!");
      IMetaDataEmit em = (IMetaDataEmit) emitter;

      IMetaDataImport imp = null;
      Guid iidImport = Constants.IID_IMetaDataImport;
      // The import interface is requested by its IID, and the returned object is cast to it.
      dispenserEx.OpenScope("c:\\bitkeeper\\ssck\\bin\\DEBUG\\bytecode.exe", 0, ref iidImport, out import);
      ConsoleHelper.Error.WriteLine("Wibble");
      imp = (IMetaDataImport) import;

      // A zero handle makes the first EnumTypeDefs open a new enumeration, and passing the updated
      // handle back continues it.
      uint hEnum = 0;
      // With five slots, types come back in batches, e.g. 12 types arrive as 5, 5 and 2, and the
      // next call returns zero, ending the loop.
      uint[] typeDefsArray = new uint[5];
      int typeDefsCount = 0;
      imp.EnumTypeDefs(ref hEnum, typeDefsArray, typeDefsArray.Length, out typeDefsCount);
      char[] name = new char[2048];
      int nameLen = 0;
      uint ptkExtends = 0;
      uint pdwAttr = 0;
      uint isGlobal = 0;
      while(typeDefsCount > 0)
      {
        for(int i = 0; i < typeDefsCount; i++)
        {
          ConsoleHelper.Error.Write(typeDefsArray[i].ToString("X8"));
          // The name, attribute flags and base-type token come back through out values, and the
          // flags and token are printed as eight-digit hex.
          imp.GetTypeDefProps(typeDefsArray[i], name, name.Length, out nameLen, out pdwAttr, out ptkExtends);
          imp.IsGlobal(typeDefsArray[i], out isGlobal);
          ConsoleHelper.Error.WriteLine(" " + new string(name, 0, nameLen) + " " + pdwAttr.ToString("X8") + " " + ptkExtends.ToString("X8") + " " + isGlobal);
        }
        imp.EnumTypeDefs(ref hEnum, typeDefsArray, typeDefsArray.Length, out typeDefsCount);
      }
      imp.CloseEnum(hEnum);

      CorSymBinder sb = new CorSymBinder_SxSClass();
      ConsoleHelper.Error.WriteLine("" + sb);

      ISymUnmanagedReader reader = null;
      string filename = "c:\\bitkeeper\\ssck\\bin\\DEBUG\\bytecode.exe";
      String searchPath = ".;" + "c:\\bitkeeper\\ssck\\bytecode";
	  object o = null;
      // The search policy flags are combined with bitwise OR and passed as an int.
      o = sb.GetReaderForFile2(imp, filename, searchPath, (int) (CorSymReaderSearchPolicy.AllowOriginalPathAccess | CorSymReaderSearchPolicy.AllowRegisteredSymbolStore | CorSymReaderSearchPolicy.AllowSymbolServerAccess | CorSymReaderSearchPolicy.SearchAppPath));
      reader = (ISymUnmanagedReader) o;
      ConsoleHelper.Error.WriteLine(string.Empty + reader);
	    
      // GetDocuments hands back raw interface pointers, at most five here.
      IntPtr[] docsRaw = new IntPtr[5];
      ISymUnmanagedDocument[] docs = new ISymUnmanagedDocument[5];
      int nDocsRaw = 0;
      reader.GetDocuments(docsRaw.Length, out nDocsRaw, docsRaw);
      ConsoleHelper.Error.WriteLine(string.Empty + nDocsRaw);
      try
      {
        for(int i = 0; i < nDocsRaw; i++)
        {
          ConsoleHelper.Error.WriteLine("[" + docsRaw[i] + "]");
          if(docsRaw[i] != IntPtr.Zero)
            docs[i] = (ISymUnmanagedDocument) Marshal.GetObjectForIUnknown(docsRaw[i]);
        }
        for(int i = 0; i < nDocsRaw; i++)
        {
          char[] url = new char[2048];
          int urlLen = 0;
          docs[i].GetURL(url.Length, out urlLen, url);
          ConsoleHelper.Error.WriteLine("[" + new string(url, 0, urlLen) + "]");
        }
      }
      finally
      {
        // Runs even when reading a URL throws, releasing each non-null pointer that GetDocuments
        // returned.
        for(int i = 0; i < nDocsRaw; i++)
          if(docsRaw[i] != IntPtr.Zero)
            Marshal.Release(docsRaw[i]);
      }

      ISymUnmanagedMethod method = reader.GetMethod(0x06000002);
      ConsoleHelper.Error.WriteLine("" + method);
	    
    }
  }
}
