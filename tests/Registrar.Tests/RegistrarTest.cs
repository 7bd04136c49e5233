using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;
using NUnit.Framework;

namespace RegistrarTests
{
  /// <summary>
  /// Registrar.exe run as the installer runs it, on the assemblies built next to the tests. The
  /// host's registry root is made for each test under its own version (/rootSuffix) in Mono's
  /// registry, and removed afterwards.
  /// </summary>
  [TestFixture]
  public class RegistrarTest
  {
    private const string DTE_PROGID = "VisualStudio.DTE.7.1";
    private const string DTE_CLSID = "{5D1D8E1E-2F63-4E7A-9A53-3F0C1D6B7A10}";

    private string myBinDir;
    private string myTempDir;
    private string mySuffix;
    private StringWriter myOutput;
    private bool myPlacedRegAsm;

    private string VSRoot
    {
      get { return @"Software\Microsoft\VisualStudio\" + mySuffix; }
    }

    [SetUp]
    public void SetUp()
    {
      myBinDir = Path.GetDirectoryName(typeof (RegistrarTest).Assembly.Location);
      myTempDir = Path.Combine(Path.GetTempPath(), "registrar-test-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(myTempDir, "PrivateAssemblies"));
      mySuffix = "7.1-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
      using (RegistryKey root = Registry.LocalMachine.CreateSubKey(VSRoot))
      {
        root.SetValue("InstallDir", myTempDir);
        root.CreateSubKey("AddIns").Close();
      }
    }

    [TearDown]
    public void TearDown()
    {
      Registry.LocalMachine.DeleteSubKeyTree(VSRoot, false);
      Registry.CurrentUser.DeleteSubKeyTree(VSRoot, false);
      Registry.ClassesRoot.DeleteSubKeyTree(DTE_PROGID, false);
      Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + DTE_CLSID, false);
      Directory.Delete(myTempDir, true);
      if (myPlacedRegAsm)
        File.Delete(RegAsmPath);
      myPlacedRegAsm = false;
    }

    /// <summary>
    /// Where Registrar starts RegAsm: the runtime's folder.
    /// </summary>
    private static string RegAsmPath
    {
      get { return Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe"); }
    }

    /// <summary>
    /// Puts the stand-in RegAsm built beside the tests into the runtime's folder (removed again
    /// after the test), unless one is there already; a folder that can't be written skips the test.
    /// </summary>
    private void PlaceRegAsm()
    {
      if (File.Exists(RegAsmPath))
        return;
      try
      {
        File.Copy(Path.Combine(myBinDir, "RegAsm.exe"), RegAsmPath);
      }
      catch (UnauthorizedAccessException)
      {
        Assert.Ignore("the runtime's folder " + RuntimeEnvironment.GetRuntimeDirectory() + " can't be written");
      }
      myPlacedRegAsm = true;
    }

    /// <summary>
    /// The host as RegAsm registers a managed class (the stand-in's automation root under the
    /// host's ProgID), so that uninstall can reach it.
    /// </summary>
    private void RegisterHost()
    {
      using (RegistryKey progId = Registry.ClassesRoot.CreateSubKey(DTE_PROGID + @"\CLSID"))
        progId.SetValue(null, DTE_CLSID);
      using (RegistryKey server = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + DTE_CLSID + @"\InprocServer32"))
      {
        server.SetValue("Class", typeof (VisualStudio.Dte).FullName);
        server.SetValue("CodeBase", new Uri(typeof (VisualStudio.Dte).Assembly.Location).AbsoluteUri);
      }
    }

    /// <summary>
    /// Runs Registrar's Main with the options given; its options live in static fields, so they are
    /// set back to the program's defaults first.
    /// </summary>
    private int Run(params string[] args)
    {
      Type registrar = typeof (global::Registrar);
      foreach (string flag in new string[] {"ourDoUninstall", "ourDoCopy", "ourDoRegister", "ourBeSilent", "ourDoVsSetup"})
        registrar.GetField(flag, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
      foreach (string path in new string[] {"ourAssemblyDirectory", "ourTargetAssemblyDirectory"})
        registrar.GetField(path, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
      myOutput = new StringWriter();
      TextWriter console = Console.Out;
      Console.SetOut(myOutput);
      try
      {
        string[] all = new string[args.Length + 2];
        args.CopyTo(all, 0);
        all[args.Length] = "/sourcedir=" + myBinDir;
        all[args.Length + 1] = "/rootSuffix=" + mySuffix;
        return global::Registrar.Main(all);
      }
      finally
      {
        Console.SetOut(console);
      }
    }

    /// <summary>
    /// What /copy puts into a fresh folder is the add-in whole: loaded from that folder alone (a new domain
    /// probing only it, and the host's own assemblies), Connect's assembly, the assembly list's, DupCodeSearch and the
    /// CVS plug-in load and all their types resolve.
    /// </summary>
    [Test]
    public void CopyInstallsWhatTheAddInLoads()
    {
      string target = Path.Combine(myTempDir, "target");
      Directory.CreateDirectory(target);
      Assert.AreEqual(0, Run("/copy", "/targetdir=" + target), myOutput.ToString());
      foreach (string file in new string[] {"JetBrains.MelbeTra.pdb", "JetBrains.MelbeTra.Services.pdb"})
        Assert.IsTrue(File.Exists(Path.Combine(target, file)), file);

      AppDomainSetup setup = new AppDomainSetup();
      setup.ApplicationBase = target;
      AppDomain domain = AppDomain.CreateDomain("installed add-in", null, setup);
      try
      {
        AddInLoader loader = (AddInLoader) domain.CreateInstanceFromAndUnwrap(typeof (AddInLoader).Assembly.Location, typeof (AddInLoader).FullName);
        Assert.AreEqual("", loader.Load(myBinDir));
      }
      finally
      {
        AppDomain.Unload(domain);
      }
    }

    [Test]
    public void CopyWithoutTargetDirUsesTheHostsPrivateAssemblies()
    {
      Assert.AreEqual(0, Run("/copy"), myOutput.ToString());
      Assert.IsTrue(File.Exists(Path.Combine(Path.Combine(myTempDir, "PrivateAssemblies"), "JetBrains.MelbeTra.dll")));
    }

    [Test]
    public void SetupVSWritesTheAddInKeys()
    {
      Assert.AreEqual(0, Run("/setupVS"), myOutput.ToString());
      using (RegistryKey addIn = Registry.LocalMachine.OpenSubKey(VSRoot + @"\AddIns\MelbeTra"))
      {
        Assert.IsNotNull(addIn);
        Assert.AreEqual("1", addIn.GetValue("LoadBehavior"));
        Assert.AreEqual("MelbeTra", addIn.GetValue("FriendlyName"));
      }
    }

    /// <summary>
    /// Uninstall stops the add-in loading, has the host (the stand-in, found as RegAsm registers a
    /// managed class) drop the add-in's commands and quit, then runs RegAsm, which this machine
    /// lacks: that step fails, as the program's code reports it, before the keys are removed.
    /// </summary>
    [Test]
    public void UninstallReachesTheHostThenFailsAtRegAsm()
    {
      Assume.That(!File.Exists(RegAsmPath), "RegAsm is installed in the runtime's folder");
      Assert.AreEqual(0, Run("/setupVS"), myOutput.ToString());
      RegisterHost();

      Assert.Throws<Win32Exception>(delegate { Run("/uninstall"); });
      using (RegistryKey addIn = Registry.LocalMachine.OpenSubKey(VSRoot + @"\AddIns\MelbeTra"))
        Assert.AreEqual(0, addIn.GetValue("LoadBehavior"));
      StringAssert.DoesNotContain("bailing out", myOutput.ToString());
    }

    /// <summary>
    /// RegAsm (stubs/RegAsm) where Registrar starts it: register writes the COM keys of both
    /// assemblies' classes and the host's keys; uninstall removes both and the add-in's files, leaving its folder empty.
    /// </summary>
    [Test]
    public void RegisterThenUninstallWithRegAsm()
    {
      PlaceRegAsm();
      RegisterHost();
      string connectClass = @"CLSID\{A5EDD323-B991-4601-9E72-0E2D0E585C67}";
      Assert.AreEqual(0, Run("/register"), myOutput.ToString());
      Assert.AreEqual(0, Run("/copy"), myOutput.ToString());
      using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(connectClass + @"\InprocServer32"))
      {
        Assert.AreEqual("mscoree.dll", server.GetValue(null));
        Assert.AreEqual("MelbeTra.Connect", server.GetValue("Class"));
        Assert.AreEqual(new Uri(Path.Combine(myBinDir, "JetBrains.MelbeTra.dll")).AbsoluteUri, server.GetValue("CodeBase"));
      }
      using (RegistryKey progId = Registry.ClassesRoot.OpenSubKey(@"MelbeTra\CLSID"))
        Assert.AreEqual("{A5EDD323-B991-4601-9E72-0E2D0E585C67}", progId.GetValue(null));
      Assert.IsNotNull(Registry.ClassesRoot.OpenSubKey(@"MelbeTra.TextMarkerTypeProvider\CLSID"), "a class of the Services assembly");
      Assert.IsNotNull(Registry.LocalMachine.OpenSubKey(VSRoot + @"\AddIns\MelbeTra"));

      Assert.AreEqual(0, Run("/uninstall"), myOutput.ToString());
      StringAssert.EndsWith("Deleting assemblies...done" + Environment.NewLine, myOutput.ToString());
      Assert.IsNull(Registry.ClassesRoot.OpenSubKey(connectClass));
      Assert.IsNull(Registry.ClassesRoot.OpenSubKey("MelbeTra"));
      Assert.IsNull(Registry.ClassesRoot.OpenSubKey("MelbeTra.TextMarkerTypeProvider"));
      Assert.IsNull(Registry.LocalMachine.OpenSubKey(VSRoot + @"\AddIns\MelbeTra"));
      Assert.IsEmpty(Directory.GetFileSystemEntries(Path.Combine(myTempDir, "PrivateAssemblies")));
    }

    [Test]
    public void UninstallWithoutTheHostBailsOutWithSuccess()
    {
      Assert.AreEqual(0, Run("/uninstall"));
      StringAssert.Contains("Can't create instance of VS.NET, bailing out", myOutput.ToString());
    }

    [Test]
    public void UnknownOptionIsReportedAndMissingRootFails()
    {
      Registry.LocalMachine.DeleteSubKeyTree(VSRoot);
      Assert.AreEqual(-1, Run("/bogus"));
      StringAssert.Contains("Warning: unknown command-line argument /bogus", myOutput.ToString());
      StringAssert.Contains("Failed to retrieve registry key " + VSRoot, myOutput.ToString());
    }
  }

  /// <summary>
  /// Runs in the domain of the installed folder: loads the add-in as the host and its shell do (Connect's assembly, the
  /// shell's assembly list by name, DupCodeSearch by name, the plug-in from its file) and resolves their types. Gives
  /// what failed, if anything.
  /// </summary>
  public class AddInLoader : MarshalByRefObject
  {
    /// <summary>
    /// What the host holds itself (the Visual Studio interop assemblies and office.dll): taken from its folder.
    /// </summary>
    private static readonly string[] HOST_ASSEMBLIES = {"Microsoft.VisualStudio.Interop", "Microsoft.VisualStudio.Imaging.Interop.14.0.DesignTime", "office"};

    public string Load(string hostDir)
    {
      AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs args)
      {
        string name = new AssemblyName(args.Name).Name;
        return Array.IndexOf(HOST_ASSEMBLIES, name) < 0 ? null : Assembly.LoadFrom(Path.Combine(hostDir, name + ".dll"));
      };
      ArrayList assemblies = new ArrayList();
      assemblies.Add(Assembly.Load("JetBrains.MelbeTra"));
      XmlDocument list = new XmlDocument();
      list.Load(Assembly.Load("JetBrains.MelbeTra.Services").GetManifestResourceStream("JetBrains.resources.AllAssemblies.xml"));
      foreach (XmlElement element in list.SelectNodes("Assemblies/Assembly"))
        assemblies.Add(Assembly.Load(element.GetAttribute("name")));
      assemblies.Add(Assembly.Load("DupCodeSearch"));
      assemblies.Add(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins/Cvs/JetBrains.MelbeTra.Vcs.Cvs.dll")));
      string failures = "";
      foreach (Assembly assembly in assemblies)
      {
        try
        {
          assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
          failures += assembly.GetName().Name + ": " + e.LoaderExceptions[0].Message + "\n";
        }
      }
      return failures;
    }
  }
}
