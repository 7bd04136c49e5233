using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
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

    [Test]
    public void CopyPutsBothAssembliesAndSymbolsIntoTargetDir()
    {
      string target = Path.Combine(myTempDir, "target");
      Directory.CreateDirectory(target);
      Assert.AreEqual(0, Run("/copy", "/targetdir=" + target), myOutput.ToString());
      foreach (string file in new string[] {"JetBrains.MelbeTra.dll", "JetBrains.MelbeTra.pdb", "JetBrains.MelbeTra.Services.dll", "JetBrains.MelbeTra.Services.pdb"})
        Assert.IsTrue(File.Exists(Path.Combine(target, file)), file);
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
      Assert.AreEqual(0, Run("/setupVS"), myOutput.ToString());
      using (RegistryKey progId = Registry.ClassesRoot.CreateSubKey(DTE_PROGID + @"\CLSID"))
        progId.SetValue(null, DTE_CLSID);
      using (RegistryKey server = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + DTE_CLSID + @"\InprocServer32"))
      {
        server.SetValue("Class", typeof (VisualStudio.Dte).FullName);
        server.SetValue("CodeBase", new Uri(typeof (VisualStudio.Dte).Assembly.Location).AbsoluteUri);
      }

      Assert.Throws<Win32Exception>(delegate { Run("/uninstall"); });
      using (RegistryKey addIn = Registry.LocalMachine.OpenSubKey(VSRoot + @"\AddIns\MelbeTra"))
        Assert.AreEqual(0, addIn.GetValue("LoadBehavior"));
      StringAssert.DoesNotContain("bailing out", myOutput.ToString());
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
}
