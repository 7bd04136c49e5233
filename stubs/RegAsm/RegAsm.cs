// Stand-in for RegAsm.exe, the .NET Framework's assembly registration tool, which Registrar (Registrar)
// starts from the runtime's folder. Only the calls Registrar makes: "/codebase <assembly>" registers
// and "/unregister <assembly>" unregisters each public COM-visible class of the assembly that COM
// can create, as the registry says it: HKCR\CLSID\{guid} (InprocServer32 = mscoree.dll with Class,
// Assembly, RuntimeVersion and, with /codebase, CodeBase; its ProgId) and HKCR\<ProgId>\CLSID.
// Everything is read from the assembly by reflection.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace RegAsm
{
  public class Registration
  {
    public static int Main(string[] args)
    {
      bool unregister = false;
      bool codeBase = false;
      string path = null;
      foreach (string arg in args)
      {
        if (string.Compare(arg, "/unregister", true) == 0)
          unregister = true;
        else if (string.Compare(arg, "/codebase", true) == 0)
          codeBase = true;
        else
          path = arg;
      }
      if (path == null)
      {
        Console.Error.WriteLine("Usage: RegAsm.exe [/codebase | /unregister] <assembly>");
        return 1;
      }

      Assembly assembly = Assembly.LoadFrom(path);
      int count = 0;
      foreach (Type type in assembly.GetTypes())
      {
        if (!IsRegistered(type))
          continue;
        if (unregister)
          Unregister(type);
        else
          Register(type, codeBase);
        count++;
      }
      Console.WriteLine((unregister ? "Unregistered " : "Registered ") + count + " classes of " + assembly.GetName().Name);
      return 0;
    }

    /// <summary>
    /// A public class that COM can create (not abstract, not generic, not imported, with a public
    /// constructor without parameters), unless ComVisible(false) hides it or, with no attribute of
    /// its own, its assembly.
    /// </summary>
    private static bool IsRegistered(Type type)
    {
      if (!type.IsClass || !type.IsVisible || type.IsAbstract || type.ContainsGenericParameters || type.IsImport)
        return false;
      if (type.GetConstructor(Type.EmptyTypes) == null)
        return false;
      ComVisibleAttribute visible = (ComVisibleAttribute) Attribute.GetCustomAttribute(type, typeof (ComVisibleAttribute), false);
      if (visible == null)
        visible = (ComVisibleAttribute) Attribute.GetCustomAttribute(type.Assembly, typeof (ComVisibleAttribute));
      return visible == null || visible.Value;
    }

    /// <summary>
    /// The GuidAttribute's class id, else one made from the class's and the assembly's names, the same
    /// at every registration.
    /// </summary>
    private static string GetClassId(Type type)
    {
      GuidAttribute guid = (GuidAttribute) Attribute.GetCustomAttribute(type, typeof (GuidAttribute), false);
      if (guid != null)
        return new Guid(guid.Value).ToString("B").ToUpper();
      byte[] hash;
      using (MD5 md5 = MD5.Create())
        hash = md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName + ", " + type.Assembly.GetName().Name));
      byte[] bytes = new byte[16];
      Array.Copy(hash, bytes, 16);
      bytes[7] = (byte) ((bytes[7] & 0x0F) | 0x30);
      bytes[8] = (byte) ((bytes[8] & 0x3F) | 0x80);
      return new Guid(bytes).ToString("B").ToUpper();
    }

    /// <summary>
    /// The ProgIdAttribute's name (none when it is empty), else the class's full name.
    /// </summary>
    private static string GetProgId(Type type)
    {
      ProgIdAttribute progId = (ProgIdAttribute) Attribute.GetCustomAttribute(type, typeof (ProgIdAttribute), false);
      if (progId == null)
        return type.FullName;
      return progId.Value.Length == 0 ? null : progId.Value;
    }

    private static void Register(Type type, bool codeBase)
    {
      string clsid = GetClassId(type);
      string progId = GetProgId(type);
      using (RegistryKey classKey = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
      {
        classKey.SetValue(null, type.FullName);
        using (RegistryKey server = classKey.CreateSubKey("InprocServer32"))
        {
          server.SetValue(null, "mscoree.dll");
          server.SetValue("Class", type.FullName);
          server.SetValue("Assembly", type.Assembly.FullName);
          server.SetValue("RuntimeVersion", type.Assembly.ImageRuntimeVersion);
          if (codeBase)
            server.SetValue("CodeBase", new Uri(type.Assembly.Location).AbsoluteUri);
        }
        if (progId != null)
          using (RegistryKey progIdKey = classKey.CreateSubKey("ProgId"))
            progIdKey.SetValue(null, progId);
      }
      if (progId != null)
        using (RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(progId))
        {
          progIdKey.SetValue(null, type.FullName);
          using (RegistryKey clsidKey = progIdKey.CreateSubKey("CLSID"))
            clsidKey.SetValue(null, clsid);
        }
    }

    /// <summary>
    /// Removes the class id's key, and the ProgId's key while it still names this class id.
    /// </summary>
    private static void Unregister(Type type)
    {
      string clsid = GetClassId(type);
      string progId = GetProgId(type);
      Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + clsid, false);
      if (progId == null)
        return;
      string registered = null;
      using (RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey(progId + @"\CLSID"))
        if (clsidKey != null)
          registered = (string) clsidKey.GetValue(null);
      if (registered == clsid)
        Registry.ClassesRoot.DeleteSubKeyTree(progId, false);
    }
  }
}
