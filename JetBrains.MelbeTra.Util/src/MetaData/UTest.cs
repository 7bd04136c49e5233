/*
 * Console exercise of the unmanaged metadata and symbol-reader COM interfaces: it creates a
 * metadata dispenser, prints the runtime system directory, defines an empty emit scope, opens a
 * fixed executable for import and lists its TypeDefs with name, flags, base token and global flag.
 * It then binds a symbol reader to the same file, prints up to five source document URLs and
 * fetches one method.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class UTest
  {
    [STAThread]
    public static void Main()
    {
      ConsoleHelper.Error.WriteLine("Foo");
      IMetaDataDispenserEx dispenser = (IMetaDataDispenserEx)new CorMetaDataDispenserExClass();

      ConsoleHelper.Error.WriteLine("Bar");

      char[] pwzDirName   = new char[2048];
      int pchDirName = 0;

      // The call reports how many characters it wrote, and only that many are turned into the
      // printed string.
      dispenser.GetCORSystemDirectory(pwzDirName, pwzDirName.Length, out pchDirName);
      ConsoleHelper.Error.WriteLine( pchDirName + " [" + new string(pwzDirName, 0, pchDirName) + "]");

      object dispenserImpl = null;
      Guid clsit = Constants.CLSID_CorMetadataRuntime;
      byte[] rclsitb = clsit.ToByteArray();
      Guid rclsid = Constants.CLSID_CorMetadataRuntime;
      Guid riid = Constants.IID_IMetaDataEmit;
      // DefineScope creates a new, empty scope for emitting, with the interface chosen by the id
      // passed in riid.
      dispenser.DefineScope(ref rclsid, 0, ref riid, out dispenserImpl);

      ConsoleHelper.Error.WriteLine("Meep!");

      IMetaDataEmit emit = (IMetaDataEmit)dispenserImpl;

      IMetaDataImport import = null;
      dispenserImpl = null;
      Guid rclsid2 = Constants.IID_IMetaDataImport;
      dispenser.OpenScope("c:\\bitkeeper\\ssck\\bin\\DEBUG\\bytecode.exe",
                            0,
                            ref rclsid2,
                            out dispenserImpl);

      ConsoleHelper.Error.WriteLine("Wibble");

      // now iterate over all the tdTypeDef in the metadata
      import = (IMetaDataImport)dispenserImpl;
      // The enumeration handle starts at 0 and is passed by reference, so each call continues
      // where the last one stopped.
      uint index = 0;
      uint[] tokens = new uint[5];

      int count;
      import.EnumTypeDefs(ref index, tokens, tokens.Length, out count);

      uint tdExtends  = 0;
      uint dwTypeDefFlags = 0;
      char[] buffer2  = new char[2048];
      int pchTypeDef = 0;
      uint isGlobal = 0;

      // Tokens come back five at a time; the loop ends when a call returns none, and CloseEnum
      // then frees the handle.
      while (count > 0)
      {
        for (int i = 0; i < count; ++i)
        {
          // Tokens print as eight hex digits, such as 02000002 for row 2 of the TypeDef table.
          ConsoleHelper.Error.Write(tokens[i].ToString("X8"));
          import.GetTypeDefProps(tokens[i], buffer2, buffer2.Length, out pchTypeDef, out dwTypeDefFlags, out tdExtends);
          import.IsGlobal(tokens[i], out isGlobal);
          ConsoleHelper.Error.WriteLine(" " + new string(buffer2, 0, pchTypeDef) + " " + dwTypeDefFlags.ToString("X8") + " " + tdExtends.ToString("X8") + " " + isGlobal);
        }

        import.EnumTypeDefs(ref index, tokens, tokens.Length, out count);
      }
      import.CloseEnum(index);

      // setup symb binding
      CorSymBinder           binder = (CorSymBinder)new   CorSymBinder_SxSClass();
      ConsoleHelper.Error.WriteLine("" + binder);
      ISymUnmanagedReader reader = null;

      string fileName = "c:\\bitkeeper\\ssck\\bin\\DEBUG\\bytecode.exe";
      // The search path is a semicolon-separated list: the current directory, then one more
      // directory.
      string searchPath = ".;" + "c:\\bitkeeper\\ssck\\bytecode";

      object dispenserImpl2 = null;
      dispenserImpl2 = binder.GetReaderForFile2(import, fileName, searchPath, 15);

      reader = (ISymUnmanagedReader)dispenserImpl2;
      ConsoleHelper.Error.WriteLine("" + reader);
      {
        IntPtr [] documents = new IntPtr [5];
        ISymUnmanagedDocument[] managedDocs = new ISymUnmanagedDocument[5];

        int documentCount = 0;
        // Up to five raw document interface pointers come back, with documentCount saying how many
        // were filled.
        reader.GetDocuments(documents.Length, out documentCount, documents);
        ConsoleHelper.Error.WriteLine("" + documentCount);

        try
        {
          for (int i = 0; i < documentCount; ++i)
          {
            ConsoleHelper.Error.WriteLine("[" + documents[i] + "]");
            // Zero pointers are skipped; the rest are wrapped so the document methods can be
            // called.
            if (documents[i] != IntPtr.Zero)
              managedDocs[i] = (ISymUnmanagedDocument)Marshal.GetObjectForIUnknown(documents[i]);
          }

          for (int i = 0; i < documentCount; ++i)
          {
            char[] url = new char[2048];
            int count2 = 0;
            managedDocs[i].GetURL(url.Length, out count2, url);
            ConsoleHelper.Error.WriteLine("[" + new string(url, 0, count2) + "]");
          }
        }
        finally
        {
          // The raw references from GetDocuments are released in finally even if reading a URL
          // throws; the wrappers keep their own references.
          for (int i = 0; i < documentCount; ++i)
          {
            if (documents[i] != IntPtr.Zero)
              Marshal.Release(documents[i]);
          }
        }

        // 0x06000002 is row 2 of the MethodDef table, per mdtMethodDef.
        ISymUnmanagedMethod manMethod = reader.GetMethod(0x06000002);
        ConsoleHelper.Error.WriteLine("" + manMethod);
      }
    }
  }
}
