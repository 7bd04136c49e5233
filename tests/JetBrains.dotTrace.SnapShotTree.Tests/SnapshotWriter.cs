using System;
using System.IO;
using System.Text;

namespace JetBrains.dotTrace.SnapShotTree.Tests
{
  /// <summary>
  /// Writes .jbprof files byte by byte: magic "JBCS", then records {u16 type, u16 version, u32 size} (environment
  /// 0x0000, CPU environment 0x0100 with 1000 ticks a second, signatures 0x0102 numbered from 1, thread 0x0101 v1 with
  /// 8-byte ids, end 0xFFFF). A thread record holds its thread id, the root id and the call tree in pre-order:
  /// {u32 calls, u64 time, u32 children}, each child preceded by its id.
  /// </summary>
  public static class SnapshotWriter
  {
    public static void Write (string path, params byte[][] parts)
    {
      using (FileStream stream = File.Create (path))
        foreach (byte[] part in parts)
          stream.Write (part, 0, part.Length);
    }

    public static byte[] Header (ulong firstThreadId, params string[] signatures)
    {
      MemoryStream stream = new MemoryStream ();
      BinaryWriter w = new BinaryWriter (stream);
      w.Write (Encoding.ASCII.GetBytes ("JBCS"));
      w.Write (Record (0x0000, 0, Body (e =>
      {
        e.Write ((short) 0);  // arguments
        Str (e, "/work");     // working directory
        for (int i = 0; i < 4; i++) e.Write ((short) 0); // environment, architecture, machine, processors
        e.Write (new DateTime (2007, 1, 1).Ticks);
      })));
      w.Write (Record (0x0100, 0, Body (e => { e.Write (1000u); e.Write (0u); e.Write (firstThreadId); })));
      w.Write (Record (0x0102, 0, Body (e =>
      {
        e.Write ((uint) signatures.Length);
        for (int i = 0; i < signatures.Length; i++) { e.Write ((ulong) i + 1); Str (e, signatures[i]); }
      })));
      return stream.ToArray ();
    }

    public static byte[] Thread (ulong threadId, Action<BinaryWriter> tree)
    {
      return Record (0x0101, 1, Body (w => { w.Write (threadId); w.Write (0UL); tree (w); }));
    }

    /// <summary>A node in pre-order; all but the root are preceded by their function id.</summary>
    public static void Node (BinaryWriter w, uint calls, ulong time, uint children, ulong id = 0)
    {
      if (id != 0) w.Write (id);
      w.Write (calls);
      w.Write (time);
      w.Write (children);
    }

    public static byte[] End () { return Record (0xFFFF, 0, new byte[0]); }

    public static byte[] Record (ushort type, ushort version, byte[] body)
    {
      byte[] header = Body (w => { w.Write (type); w.Write (version); w.Write ((uint) body.Length); });
      byte[] record = new byte[header.Length + body.Length];
      header.CopyTo (record, 0);
      body.CopyTo (record, header.Length);
      return record;
    }

    private static byte[] Body (Action<BinaryWriter> write)
    {
      MemoryStream stream = new MemoryStream ();
      write (new BinaryWriter (stream));
      return stream.ToArray ();
    }

    private static void Str (BinaryWriter w, string s)
    {
      byte[] bytes = Encoding.UTF8.GetBytes (s);
      w.Write ((short) bytes.Length);
      w.Write (bytes);
    }
  }
}
