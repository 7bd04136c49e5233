// Stands in for the CLR's unmanaged metadata dispenser (coclass CorMetaDataDispenserEx behind
// IMetaDataDispenserEx): opens a file or a memory image as a MetaDataScope read through
// System.Reflection.Metadata. Methods return the HRESULT the unmanaged dispenser would.
using System;
using System.Collections.Immutable;
using System.IO;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;

namespace CorMetaData
{
  public class MetaDataDispenser
  {
    /// <summary>The object handed out as a scope; a caller that declares the manifest interface itself returns a subclass implementing it.</summary>
    protected virtual MetaDataScope NewScope()
    {
      return new MetaDataScope();
    }

    public uint OpenScope(string file, uint flags, ref Guid iid, out object scope)
    {
      scope = null;
      try
      {
        MetaDataScope opened = NewScope();
        // The metadata is read into memory at once and the file is closed.
        opened.Open(new PEReader(File.OpenRead(file), PEStreamOptions.PrefetchMetadata));
        scope = opened;
        return (uint) MetaDataScope.S_OK;
      }
      catch (Exception e)
      {
        return unchecked((uint) e.HResult);
      }
    }

    public uint OpenScopeOnMemory(IntPtr data, uint size, uint flags, ref Guid iid, out object scope)
    {
      scope = null;
      try
      {
        byte[] image = new byte[size];
        Marshal.Copy(data, image, 0, image.Length);
        MetaDataScope opened = NewScope();
        opened.Open(new PEReader(ImmutableArray.Create(image)));
        scope = opened;
        return (uint) MetaDataScope.S_OK;
      }
      catch (Exception e)
      {
        return unchecked((uint) e.HResult);
      }
    }

    public uint GetCORSystemDirectory(char[] dir, int size, out int count)
    {
      string directory = RuntimeEnvironment.GetRuntimeDirectory();
      count = directory.Length + 1;
      int copied = Math.Min(directory.Length, Math.Min(size, dir.Length) - 1);
      if (copied < 0)
        return unchecked((uint) MetaDataScope.CLDB_S_TRUNCATION);
      directory.CopyTo(0, dir, 0, copied);
      dir[copied] = '\0';
      return copied < directory.Length ? (uint) MetaDataScope.CLDB_S_TRUNCATION : (uint) MetaDataScope.S_OK;
    }

    // Emitting metadata, options, type libraries and the fusion look-ups are not served here:
    // E_NOTIMPL, as a COM server answers for what it does not support.

    public uint DefineScope(ref Guid rclsid, uint flags, ref Guid iid, out object scope)
    {
      scope = null;
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }

    public uint SetOption(ref Guid iid, object optValue)
    {
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }

    public uint GetOption(ref Guid iid, out object optValue)
    {
      optValue = null;
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }

    public uint OpenScopeOnITypeInfo(object info, uint flags, ref Guid iid, out object scope)
    {
      scope = null;
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }

    public uint OpenScopeOnITypeInfo(UCOMITypeInfo info, uint flags, ref Guid iid, out object scope)
    {
      return OpenScopeOnITypeInfo((object) info, flags, ref iid, out scope);
    }

    public uint FindAssembly(string appBase, string privBin, string globalBin, string name, char[] nameOut, int buffSize, out int nameLen)
    {
      nameLen = 0;
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }

    public uint FindAssemblyModule(string appBase, string privBin, string globalBin, string name, char[] nameOut, int buffSize, out int nameLen)
    {
      nameLen = 0;
      return unchecked((uint) MetaDataScope.E_NOTIMPL);
    }
  }
}
