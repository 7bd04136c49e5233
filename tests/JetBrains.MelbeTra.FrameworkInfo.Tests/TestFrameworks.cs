using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;
using Microsoft.Win32;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FrameworkInfo.Tests
{
  /// <summary>
  /// Two versions of a small framework, compiled at test time: the newer one keeps what the older
  /// one has and adds a class, a nested and a generic class, overloads, a changed return type, an
  /// operator that differs only in its return type, ref/out/params parameters and an override.
  /// </summary>
  public static class TestFrameworks
  {
    public const string Source20 = @"
namespace Fw
{
  public class Kept
  {
    public void Run(int count) { }
    public void Run(string name) { }
    public string Get() { return null; }
    public void Refs(ref int a, out string b, params object[] c) { b = null; }
    public static explicit operator int(Kept k) { return 0; }
    public static explicit operator long(Kept k) { return 0; }
    public override string ToString() { return null; }
    private void Secret() { }
    public class Inner { }
  }

  public class Box<T>
  {
    public void Put(T item) { }
  }

  internal class Hidden { }
}";

    public const string Source11 = @"
namespace Fw
{
  public class Kept
  {
    public void Run(int count) { }
    public object Get() { return null; }
    public static explicit operator int(Kept k) { return 0; }
  }
}";

    /// <summary>
    /// Compiles the source into folder/Fw.dll and returns the folder.
    /// </summary>
    public static string Build(string folder, string source)
    {
      Directory.CreateDirectory(folder);
      CompilerParameters parameters = new CompilerParameters();
      parameters.OutputAssembly = Path.Combine(folder, "Fw.dll");
      CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
      if (results.Errors.HasErrors)
        throw new InvalidOperationException(results.Errors[0].ToString());
      return folder;
    }

    /// <summary>
    /// Runs FrameworkInfoReader.exe in the folder with the Standard platform's 2.0 and 1.1 pointed at
    /// the folders given; returns what it printed. It writes framework20.xml, framework11.xml and
    /// frameworkDiff.xml there.
    /// </summary>
    public static string RunReader(string folder, string folders20, string folders11)
    {
      using (new PlatformSetting("Standard 2.0", folders20))
      using (new PlatformSetting("Standard 1.1", folders11))
      {
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "FrameworkInfoReader.exe") + "\"");
        info.WorkingDirectory = folder;
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        using (Process process = Process.Start(info))
        {
          System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
          string output = process.StandardOutput.ReadToEnd() + error.Result;
          process.WaitForExit();
          Assert.AreEqual(0, process.ExitCode, output);
          return output;
        }
      }
    }
  }

  /// <summary>
  /// Points a platform at folders through the user's setting for the time of a test, then puts the
  /// old value back.
  /// </summary>
  public class PlatformSetting : IDisposable
  {
    private const string KEY = @"Software\JetBrains\MelbeTra\Platforms";
    private readonly string myName;
    private readonly object myOldValue;

    public PlatformSetting(string name, string folders)
    {
      myName = name;
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
      {
        myOldValue = key.GetValue(name);
        key.SetValue(name, folders);
      }
    }

    public void Dispose()
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
      {
        if (myOldValue == null)
          key.DeleteValue(myName, false);
        else
          key.SetValue(myName, myOldValue);
      }
    }
  }
}
